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
        public float BlurTheta { get { return blurTheta; } set { if (blurTheta != value) { dirtyWeights = true; blurTheta = value; } } }

        EffectParameter parameter_ScreenSize = null;
        EffectParameter parameter_Weights = null;

        public GaussianBlur(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
        }

        protected internal override void OnBegin()
        {
            if (dirtyWeights)
            {
                Gaussian.Fill(Weights, blurTheta);
                dirtyWeights = false;
            }

            if (Direction == GaussianDirection.Horizontal)
            {
                catched.CurrentTechnique = catched.Techniques[0];
            }
            else
            {
                catched.CurrentTechnique = catched.Techniques[1];
            }

            parameter_Weights.SetValue(Weights);
            parameter_ScreenSize.SetValue(ScreenSize);
        }

        Effect catched = null;
        protected override Effect LoadEffect()
        {
            Effect catched = this.ContentManager.GaussianBlur;
            this.catched = catched;
            this.parameter_ScreenSize = catched.Parameters["ScreenSize"];
            this.parameter_Weights = catched.Parameters["Weights"];

            return catched;
        }
    }
}
