/*
 * Drives a Gaussian blur shader that has two techniques, index 0 for Direction Horizontal and
 * index 1 for Vertical. A 15-entry weight table is rebuilt from BlurTheta only when that value has
 * changed. LoadEffect keeps the effect and its parameter handles; OnBegin then refreshes the
 * weights if needed, selects the technique and uploads the weights and the screen size.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using GraphiXNA.MathHelpers;

namespace GraphiXNA.Effect2D
{
    public sealed class GaussianBlur : Effect2D
    {
        public enum GaussianDirection { Horizontal, Vertical }

        public GaussianDirection Direction = GaussianDirection.Horizontal;
        bool dirtyWeights = true;
        float[] Weights = new float[15];
        float blurTheta = 4f;
        /// <summary>
        /// Only a different value marks the weights dirty, so assigning the same theta again does
        /// not trigger a refill.
        /// </summary>
        public float BlurTheta { get { return blurTheta; } set { if (blurTheta != value) { dirtyWeights = true; blurTheta = value; } } }

        EffectParameter parameter_ScreenSize = null;
        EffectParameter parameter_Weights = null;

        public GaussianBlur(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
        }

        protected internal override void OnBegin()
        {
            // The weights are refilled here rather than in the setter, so several BlurTheta
            // changes between draws cost a single Gaussian.Fill.
            if (dirtyWeights)
            {
                Gaussian.Fill(Weights, blurTheta);
                dirtyWeights = false;
            }

            if (Direction == GaussianDirection.Horizontal)
            {
                effect.CurrentTechnique = effect.Techniques[0];
            }
            else
            {
                effect.CurrentTechnique = effect.Techniques[1];
            }

            parameter_Weights.SetValue(Weights);
            parameter_ScreenSize.SetValue(ScreenSize);
        }

        Effect effect = null;
        protected override Effect LoadEffect()
        {
            Effect effect = this.ContentManager.GaussianBlur;
            this.effect = effect;
            this.parameter_ScreenSize = effect.Parameters["ScreenSize"];
            this.parameter_Weights = effect.Parameters["Weights"];

            return effect;
        }
    }
}
