/*
 * Draws a fixed textured quad near the lower right corner. The constructor fetches a pass-through
 * effect and the logo texture, then fills a write-only vertex buffer with four corners given
 * directly as coordinates within the -1 to 1 range, with no world or camera transform applied in
 * this code. Draw binds the declaration, buffer and texture, then renders the quad as a
 * two-triangle strip using the effect's first pass.
 */
using GraphiXNA.Graphics;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GraphiXNA
{
    public class Logo
    {
        private GraphicsDevice GraphicsDevice = null;

        private VertexBuffer VertexBuffer = null;
        private VertexDeclaration Declaration = null;

        private Effect NoPostProcess = null;
        private Texture2D LogoTexture = null;

        public Logo(GraphicsDevice graphicsDevice)
        {
            GraphicsDevice = graphicsDevice;
            VertexPositionTexture[] vertices = new VertexPositionTexture[4];
            NoPostProcess = ResourceManager.GetNoPostProcessEffect(GraphicsDevice, false);
            LogoTexture = ResourceManager.GetLogoTexture(graphicsDevice);
            Declaration = new VertexDeclaration(GraphicsDevice, VertexPositionTexture.VertexElements);
            VertexBuffer = new VertexBuffer(GraphicsDevice, VertexPositionTexture.SizeInBytes * 4, BufferUsage.WriteOnly);
            // Order is top-left, top-right, bottom-left, bottom-right; a triangle strip turns this
            // into two triangles that share the edge between vertices 1 and 2.
            vertices[0].Position = new Vector3(0.45f, -0.7f, 0);
            vertices[1].Position = new Vector3(0.99f, -0.7f, 0);
            vertices[2].Position = new Vector3(0.45f, -0.99f, 0);
            vertices[3].Position = new Vector3(0.99f, -0.99f, 0);

            // Texture v grows downward: v 0 maps to the top edge at y -0.7 and v 1 to the bottom
            // edge at y -0.99, so the image shows upright.
            vertices[0].TextureCoordinate = new Vector2(0, 0);
            vertices[1].TextureCoordinate = new Vector2(1, 0);

            vertices[2].TextureCoordinate = new Vector2(0, 1);
            vertices[3].TextureCoordinate = new Vector2(1, 1);

            VertexBuffer.SetData<VertexPositionTexture>(vertices);
        }

        public void Draw()
        {
            GraphicsDevice.VertexDeclaration = Declaration;
            GraphicsDevice.Vertices[0].SetSource(VertexBuffer, 0, VertexPositionTexture.SizeInBytes);
            // With y pointing up, triangle 0, 1, 2 winds clockwise on screen, so culling
            // counter-clockwise faces keeps the quad visible.
            GraphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
            GraphicsDevice.Textures[0] = LogoTexture;

            NoPostProcess.Begin();

            EffectPass pass = NoPostProcess.CurrentTechnique.Passes[0];
            pass.Begin();

            // Two triangles from the strip of four vertices, starting at vertex 0.
            GraphicsDevice.DrawPrimitives(PrimitiveType.TriangleStrip, 0, 2);

            pass.End();
            NoPostProcess.End();
        }
    }
}
