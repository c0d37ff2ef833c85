/*
 * Runs the GrowablePoissonDisc shader, passing it the screen size and using the public Amount
 * field as the shader's DiscRadius on every OnBegin.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using GraphiXNA;

namespace GraphiXNA.Effect2D
{
    public sealed class PoissonBlur : Effect2D
    {
        EffectParameter parameter_ScreenSize = null;
        EffectParameter parameter_DiscRadius = null;
        /// <summary>
        /// Amount, which defaults to 0.5, has no shader parameter under its own name; OnBegin
        /// writes it to DiscRadius, so the two always hold the same value.
        /// </summary>
        public float Amount = 0.5f;

        public PoissonBlur(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
        }

        protected internal override void OnBegin()
        {
            parameter_ScreenSize.SetValue(this.ScreenSize);
            parameter_DiscRadius.SetValue(Amount);
        }

        protected override Effect LoadEffect()
        {
            Effect effect = this.ContentManager.GrowablePoissonDisc;

            parameter_ScreenSize = effect.Parameters["ScreenSize"];
            parameter_DiscRadius = effect.Parameters["DiscRadius"];

            return effect;
        }
    }
}
