/*
 * A full-screen 2D effect that works the same way as Pixelate. LoadEffect fetches the RadialBlur
 * effect and keeps handles to its Amount, BlurStart and Center parameters. OnBegin, which needs
 * those handles, pushes the public fields into them each time it runs.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GraphiXNA.Effect2D
{
    public sealed class RadialBlur : Effect2D
    {
        public float Amount = -0.1f;
        public float BlurStart = 1.0f;
        public Vector2 Center = new Vector2(0.5f, 0.5f);

        EffectParameter parameter_Amount = null;
        EffectParameter parameter_BlurStart = null;
        EffectParameter parameter_Center = null;

        public RadialBlur(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
        }

        protected internal override void OnBegin()
        {
            this.parameter_Amount.SetValue(this.Amount);
            this.parameter_BlurStart.SetValue(this.BlurStart);
            this.parameter_Center.SetValue(this.Center);
        }

        protected override Effect LoadEffect()
        {
            Effect effect = this.ContentManager.RadialBlur;

            // Each lookup string must match a parameter name declared in the effect.
            this.parameter_Amount = effect.Parameters["Amount"];
            this.parameter_BlurStart = effect.Parameters["BlurStart"];
            this.parameter_Center = effect.Parameters["Center"];

            return effect;
        }
    }
}
