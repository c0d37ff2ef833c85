/*
 * Keeps one full-screen quad per GraphicsDevice. FindBy builds it on first request and caches it
 * in a static dictionary, so every Effect2D on a device shares it. The corners lie at clip-space
 * ±1, and texture coordinates run from (0,0) at the top-left to (1,1) at the bottom-right, so no
 * transform is needed. Effect2D.Draw calls OnDraw to bind the buffer and set render states, then
 * calls ForEachPass inside an effect pass to draw it.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;


namespace GraphiXNA
{
    internal class Quadrangle
    {
        public static Quadrangle FindBy(GraphicsDevice graphicsDevice)
        {
            if (dict.ContainsKey(graphicsDevice))
                return dict[graphicsDevice];
            else
            {
                var q = new Quadrangle(graphicsDevice);
                dict.Add(graphicsDevice, q);
                return q;
            }
        }

        private VertexPositionTexture[] Vertices = new VertexPositionTexture[4];
        private VertexDeclaration Declaration = null;
        private VertexBuffer VertexBuffer = null;
        private GraphicsDevice GraphicsDevice = null;

        private Quadrangle(GraphicsDevice graphicsDevice)
        {
            GraphicsDevice = graphicsDevice;

            Declaration = new VertexDeclaration(GraphicsDevice, VertexPositionTexture.VertexElements);

            VertexBuffer = new VertexBuffer(
                GraphicsDevice,
                VertexPositionTexture.SizeInBytes * 4,
                BufferUsage.WriteOnly);

            // The order is top-left, top-right, bottom-left, bottom-right, which a triangle strip
            // turns into two triangles covering the screen.
            Vertices[0].Position = new Vector3(-1, 1, 0);
            Vertices[1].Position = new Vector3(1, 1, 0);
            Vertices[2].Position = new Vector3(-1, -1, 0);
            Vertices[3].Position = new Vector3(1, -1, 0);

            Vertices[0].TextureCoordinate = new Vector2(0, 0);
            Vertices[1].TextureCoordinate = new Vector2(1, 0);
            Vertices[2].TextureCoordinate = new Vector2(0, 1);
            Vertices[3].TextureCoordinate = new Vector2(1, 1);

            VertexBuffer.SetData(Vertices);
        }

        public void OnDraw()
        {
            GraphicsDevice.VertexDeclaration = Declaration;
            GraphicsDevice.Vertices[0].SetSource(VertexBuffer, 0, VertexPositionTexture.SizeInBytes);

            // These render states stay set on the device after the quad is drawn and affect later
            // drawing until something changes them.
            GraphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
            GraphicsDevice.RenderState.AlphaBlendEnable = true;
            GraphicsDevice.RenderState.AlphaSourceBlend = Blend.SourceAlpha;
            GraphicsDevice.RenderState.AlphaDestinationBlend = Blend.InverseSourceAlpha;
        }

        public void ForEachPass()
        {
            GraphicsDevice.DrawPrimitives(PrimitiveType.TriangleStrip, 0, 2);
        }

        private static Dictionary<GraphicsDevice, Quadrangle> dict = new Dictionary<GraphicsDevice, Quadrangle>();
    }
}
