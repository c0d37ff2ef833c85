/*
 * Exposes the sharpen shader's Amount and Width as properties that read and write the effect
 * parameters directly, so the values live inside the effect itself and no OnBegin override is
 * needed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using GraphiXNA;

namespace GraphiXNA.Effect2D
{
    public sealed class Sharpen : Effect2D
    {
        EffectParameter parameter_Amount = null;
        EffectParameter parameter_Width = null;

        public Sharpen(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {

        }

        public float Amount
        {
            // This works only after LoadEffect has set parameter_Amount; before that, both get and
            // set throw a NullReferenceException.
            get { return parameter_Amount.GetValueSingle(); }
            set { parameter_Amount.SetValue(value); }
        }

        public float Width
        {
            get { return parameter_Width.GetValueSingle(); }
            set { parameter_Width.SetValue(value); }
        }

        protected override Effect LoadEffect()
        {
            Effect effect = this.ContentManager.Sharpen;

            this.parameter_Amount = effect.Parameters["Amount"];
            this.parameter_Width = effect.Parameters["Width"];

            return effect;
        }
    }
}
