/*
 * Configures the effect loaded as Perturb with a noise texture taken from ResourceManager and a
 * NoiseScale factor. Both are bound to the shader parameters at every OnBegin, so NoiseScale can
 * be changed between draws.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using GraphiXNA;

namespace GraphiXNA.Effect2D
{
    public sealed class Noise : Effect2D
    {
        private Texture2D NoiseTexture = null;
        public float NoiseScale = 1.0f;

        private EffectParameter parameter_Noise = null;
        private EffectParameter parameter_NoiseScale = null;

        public Noise(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {

        }

        protected internal override void OnBegin()
        {
            this.parameter_NoiseScale.SetValue(this.NoiseScale);
            this.parameter_Noise.SetValue(this.NoiseTexture);
        }

        protected override Effect LoadEffect()
        {
            Effect effect = this.ContentManager.Perturb;

            // The texture is fetched once here using the effect's GraphicsDevice and is reused by
            // every later OnBegin.
            this.NoiseTexture = ResourceManager.GetNoise0Texture(GraphicsDevice);
            this.parameter_Noise = effect.Parameters["Noise"];
            this.parameter_NoiseScale = effect.Parameters["NoiseScale"];

            return effect;
        }
    }
}
