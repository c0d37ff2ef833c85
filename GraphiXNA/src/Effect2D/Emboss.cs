/*
 * Emboss filter for Effect2D: LoadEffect caches the shared emboss effect's Amount and Width
 * parameters, and OnBegin copies the public fields into them before each Draw.
 */
using Microsoft.Xna.Framework.Graphics;

namespace GraphiXNA.Effect2D
{
    /// <summary>
    /// Emboss 2D Effect.
    /// </summary>
    public sealed class Emboss : Effect2D
    {
        public float Amount = 15;
        public float Width = 0.0001f;

        private EffectParameter parameter_Amount = null;
        private EffectParameter parameter_Width = null;

        /// <summary>
        /// Initializes 
        /// </summary>
        public Emboss(GraphicsDevice graphicsDevice) : base(graphicsDevice) { }

        protected internal override void OnBegin()
        {
            parameter_Amount.SetValue(Amount);
            parameter_Width.SetValue(Width);
        }

        /// <summary>
        /// Each name passed to Parameters must match a parameter declared in the emboss effect.
        /// </summary>
        protected override Effect LoadEffect()
        {
            var effect = ContentManager.Embossed;

            parameter_Amount = effect.Parameters["Amount"];
            parameter_Width = effect.Parameters["Width"];

            return effect;
        }
    }
}
