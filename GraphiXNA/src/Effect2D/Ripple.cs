/*
 * Wraps a ripple shader whose center, size and intensity are read and written straight through
 * cached effect parameters, not stored in fields. LoadEffect fetches the effect and caches the
 * three handles. Until it has run the handles are null, so the properties cannot be used before
 * then.
 */
using Microsoft.Xna.Framework.Graphics;

namespace GraphiXNA.Effect2D
{
    public sealed class Ripple : Effect2D
    {
        private EffectParameter parameter_Center = null;
        private EffectParameter parameter_RippleSize = null;
        private EffectParameter parameter_Intensity = null;

        public Ripple(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        { }

        public Microsoft.Xna.Framework.Vector2 Center
        {
            // Reads back from the effect, so the getter returns whatever value the shader
            // parameter currently holds.
            get { return parameter_Center.GetValueVector2(); }
            set { parameter_Center.SetValue(value); }
        }

        public float RippleSize
        {
            get { return parameter_RippleSize.GetValueSingle(); }
            set { parameter_RippleSize.SetValue(value); }
        }

        public float Intensity
        {
            get { return parameter_Intensity.GetValueSingle(); }
            set { parameter_Intensity.SetValue(value); }
        }

        protected override Effect LoadEffect()
        {
            Effect effect = ContentManager.Ripple;
            parameter_Center = effect.Parameters["Center"];
            parameter_RippleSize = effect.Parameters["RippleSize"];
            parameter_Intensity = effect.Parameters["Intensity"];
            return effect;
        }
    }
}
