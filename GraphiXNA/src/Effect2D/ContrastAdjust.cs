/*
 * Wraps the contrast adjust shader with two public fields, Brightness and Contrast, whose values
 * are copied into the shader's parameters each time OnBegin runs.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace GraphiXNA.Effect2D
{
    public sealed class ContrastAdjust : Effect2D
    {
        /// <summary>
        /// The defaults of 0 brightness and 1 contrast are sent as they are on the first OnBegin;
        /// changing a field takes effect only at the next OnBegin.
        /// </summary>
        public float Brightness = 0.0f;
        public float Contrast = 1.0f;
        EffectParameter parameter_Brightness = null;
        EffectParameter parameter_Contrast = null;

        internal ContrastAdjust(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
        }

        protected internal override void OnBegin()
        {
            parameter_Brightness.SetValue(Brightness);
            parameter_Contrast.SetValue(Contrast);
        }

        protected override Effect LoadEffect()
        {
            Effect effect = this.ContentManager.ContrastAdjust;

            this.parameter_Brightness = effect.Parameters["Brightness"];
            this.parameter_Contrast = effect.Parameters["Contrast"];

            return effect;
        }
    }
}
