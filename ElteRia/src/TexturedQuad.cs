/*
 * Stores four corners as a triangle strip with texture coordinates spanning the whole texture. It
 * draws them through a BasicEffect supplied by the caller. Each Draw sets the world, view,
 * projection and texture on that effect, so one effect can be shared by many quads. World is
 * always identity, so any motion must come through the view matrix.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ElteRia
{
    /// <summary>
    /// A textured quad between four corners, drawn with a BasicEffect.
    /// </summary>
    public class TexturedQuad
    {
        GraphicsDevice graphicsDevice;
        BasicEffect effect;
        Texture2D texture;
        VertexDeclaration vertexDeclaration;
        VertexPositionTexture[] vertices;

        public Vector3 TopLeft
        {
            get { return vertices[0].Position; }
        }

        public Vector3 TopRight
        {
            get { return vertices[1].Position; }
        }

        public TexturedQuad(GraphicsDevice graphicsDevice, Vector3 topLeft, Vector3 topRight, Vector3 bottomLeft, Vector3 bottomRight, BasicEffect effect, Texture2D texture)
        {
            this.graphicsDevice = graphicsDevice;
            this.effect = effect;
            this.texture = texture;
            vertexDeclaration = new VertexDeclaration(graphicsDevice, VertexPositionTexture.VertexElements);
            // The order top-left, top-right, bottom-left, bottom-right makes the strip triangles
            // (TL, TR, BL) and (TR, BL, BR). Changing the order breaks the quad.
            vertices = new VertexPositionTexture[]
            {
                new VertexPositionTexture(topLeft, new Vector2(0, 0)),
                new VertexPositionTexture(topRight, new Vector2(1, 0)),
                new VertexPositionTexture(bottomLeft, new Vector2(0, 1)),
                new VertexPositionTexture(bottomRight, new Vector2(1, 1)),
            };
        }

        public void Draw(Matrix view, Matrix projection)
        {
            effect.World = Matrix.Identity;
            effect.View = view;
            effect.Projection = projection;
            effect.Texture = texture;
            effect.TextureEnabled = true;

            graphicsDevice.VertexDeclaration = vertexDeclaration;
            effect.Begin();
            effect.CurrentTechnique.Passes[0].Begin();
            // Two triangles from the four strip vertices.
            graphicsDevice.DrawUserPrimitives(PrimitiveType.TriangleStrip, vertices, 0, 2);
            effect.CurrentTechnique.Passes[0].End();
            effect.End();
        }
    }
}
