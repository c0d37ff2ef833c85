/*
 * Material that renders with the texture-mapping effect from ResourceManager. Its SetWorld sets no
 * effect parameters, so the world matrix and camera passed to it have no effect.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using GraphiXNA;
using GraphiXNA.Cameras;
using GraphiXNA.Graphics;

namespace GraphiXNA.Materials
{
    public class DefaultMaterial : MaterialEffect
    {
        public DefaultMaterial(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
            _Effect = ResourceManager.GetTextureMappingEffect(GraphicsDevice, false);
        }

        public override void SetWorld(Camera camera, ref Matrix world)
        {
        }
    }
}
