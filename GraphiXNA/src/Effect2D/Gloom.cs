/*
 * Gloom filter for Effect2D with five tunable values. LoadEffect, called from the base
 * constructor, takes the shared gloom effect and caches one parameter per value by name. OnBegin
 * copies the public fields into those parameters at the start of each Draw, so changes show on the
 * next draw.
 */
using Microsoft.Xna.Framework.Graphics;

namespace GraphiXNA.Effect2D
{
    /// <summary>
    /// Gloom 2D Effect.
    /// </summary>
    public sealed class Gloom : Effect2D
    {
        public float GloomIntensity = 1;
        public float BaseIntensity = 1;
        public float GloomSaturation = 1;
        public float BaseSaturation = 1;
        public float GloomThreshold = 0.25f;

        private EffectParameter parameter_GloomIntensity = null;
        private EffectParameter parameter_BaseIntensity = null;
        private EffectParameter parameter_GloomSaturation = null;
        private EffectParameter parameter_BaseSaturation = null;
        private EffectParameter parameter_GloomThreshold = null;

        /// <summary>
        /// Initializes 
        /// </summary>
        public Gloom(GraphicsDevice graphicsDevice) : base(graphicsDevice) { }

        protected internal override void OnBegin()
        {
            parameter_GloomIntensity.SetValue(GloomIntensity);
            parameter_BaseIntensity.SetValue(BaseIntensity);
            parameter_GloomSaturation.SetValue(GloomSaturation);
            parameter_BaseSaturation.SetValue(BaseSaturation);
            parameter_GloomThreshold.SetValue(GloomThreshold);
        }

        /// <summary>
        /// Runs before this class's constructor body but after its field initializers, so the null
        /// initializers do not erase the parameters cached here. The names must match those
        /// declared by the effect.
        /// </summary>
        protected override Effect LoadEffect()
        {
            var effect = ContentManager.Gloom;

            parameter_GloomIntensity = effect.Parameters["GloomIntensity"];
            parameter_BaseIntensity = effect.Parameters["BaseIntensity"];
            parameter_GloomSaturation = effect.Parameters["GloomSaturation"];
            parameter_BaseSaturation = effect.Parameters["BaseSaturation"];
            parameter_GloomThreshold = effect.Parameters["GloomThreshold"];

            return effect;
        }


    }
}
