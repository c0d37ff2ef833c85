/*
 * Material that draws with a texture-mapping shader, which receives a world-view-projection matrix
 * and one texture. Both constructors load the effect and cache its handles before setting Texture;
 * the internal constructor falls back to a white texture. SetWorld uploads the combined matrix for
 * each object, and OnBegin uploads the current Texture.
 */
using Microsoft.Xna.Framework.Graphics;
using GraphiXNA.Cameras;

namespace GraphiXNA.Materials
{
    public class TextureMapping : MaterialEffect
    {
        private EffectParameter parameter_WorldViewProjection = null;
        private EffectParameter parameter_Texture = null;

        public Texture2D Texture = null;
        internal TextureMapping(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
            LoadContent();
            Texture = ResourceManager.GetWhiteTexture(graphicsDevice);
        }

        public TextureMapping(Texture2D texture)
            : base(texture.GraphicsDevice)
        {
            LoadContent();
            Texture = texture;
        }

        internal override void OnBegin()
        {
            parameter_Texture.SetValue(Texture);
        }

        public override void SetWorld(Camera camera, ref Microsoft.Xna.Framework.Matrix world)
        {
            // World is applied first, then the camera's combined view and projection, following
            // the XNA row-vector order of matrix products.
            parameter_WorldViewProjection.SetValue(world * camera._ViewProjection);
        }

        private void LoadContent()
        {
            _Effect = ResourceManager.GetTextureMappingEffect(GraphicsDevice, false);
            parameter_WorldViewProjection = _Effect.Parameters["WorldViewProjection"];
            parameter_Texture = _Effect.Parameters["Texture"];
        }
    }
}
