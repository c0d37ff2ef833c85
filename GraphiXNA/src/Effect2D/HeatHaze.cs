/*
 * Drives a distortion post effect whose shader gets a vertical bias, the elapsed game time, a
 * caller-supplied mask texture and a generated noise texture. LoadEffect fetches the effect and
 * caches the noise texture and the four parameter handles. Update records total game time. OnBegin
 * pushes all four values to the shader, so it depends on LoadEffect having filled those handles
 * first.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace GraphiXNA.Effect2D
{
    public sealed class HeatHaze : Effect2D
    {
        private float Time = 0.0f;
        public float BiasY = 0.1f;

        /// <summary>
        /// Mask passed to the shader's Mask parameter on each OnBegin; it stays null until a caller
        /// assigns it.
        /// </summary>
        public Texture2D HeatMask = null;
        private Texture2D MarbleNoise = null;

        private EffectParameter parameter_BiasY = null;
        private EffectParameter parameter_Time = null;
        private EffectParameter parameter_Mask = null;
        private EffectParameter parameter_Noise = null;

        public HeatHaze(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        { }

        protected internal override void OnBegin()
        {
            parameter_BiasY.SetValue(BiasY);
            parameter_Time.SetValue(Time);
            parameter_Mask.SetValue(HeatMask);
            parameter_Noise.SetValue(MarbleNoise);
        }

        protected override Effect LoadEffect()
        {
            Effect effect = ContentManager.HeatHaze;
            MarbleNoise = ResourceManager.GetMarbleTexture(GraphicsDevice);
            parameter_BiasY = effect.Parameters["BiasY"];
            parameter_Time = effect.Parameters["Time"];
            parameter_Mask = effect.Parameters["Mask"];
            parameter_Noise = effect.Parameters["Noise"];
            return effect;
        }

        public override void Update(GameTime gameTime)
        {
            // Absolute seconds since the game started, not a per-frame delta, so the value the
            // shader sees keeps rising.
            this.Time = (float)gameTime.TotalGameTime.TotalSeconds;
        }
    }
}
