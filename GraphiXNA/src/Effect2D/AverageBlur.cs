/*
 * Binds the average blur shader from the content manager and, before each use, writes the current
 * screen size into its ScreenSize parameter before running the base begin logic.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GraphiXNA.Effect2D
{
    public sealed class AverageBlur : Effect2D
    {
        private EffectParameter parameter_ScreenSize = null;

        public AverageBlur(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
        }

        protected internal override void OnBegin()
        {
            // This needs LoadEffect to have run first, since parameter_ScreenSize is only assigned
            // there.
            this.parameter_ScreenSize.SetValue(this.ScreenSize);
            base.OnBegin();
        }

        protected override Effect LoadEffect()
        {
            Effect effect = this.ContentManager.AverageBlur;
            this.parameter_ScreenSize = effect.Parameters["ScreenSize"];

            return effect;
        }
    }
}
