/*
 * Draw binds the vertex buffer, vertex declaration and index buffer held in the public fields and
 * issues one indexed draw. It sets no effect or render state, so the caller must fill the fields
 * and begin a pass first.
 */
using Microsoft.Xna.Framework.Graphics;

namespace GraphiXNA.Graphics
{
    /// <summary>
    /// Geometry held in a vertex and an index buffer, drawn with whatever effect pass is active.
    /// </summary>
    public class Object3D : IRenderable
    {
        public GraphicsDevice GraphicsDevice = null;
        public VertexBuffer VertexBuffer = null;
        public IndexBuffer IndexBuffer = null;
        public VertexDeclaration VertexDeclaration = null;
        public int VertexStride = 0;
        public int BaseVertex = 0;
        public PrimitiveType PrimitiveType = PrimitiveType.TriangleList;
        public int PrimitiveCount = 0;
        public int NumberOfVertices = 0;
        public int NumberOfIndices = 0;

        public Object3D(GraphicsDevice graphicsDevice)
        {
            GraphicsDevice = graphicsDevice;
        }

        public void Draw()
        {
            GraphicsDevice.Vertices[0].SetSource(VertexBuffer, 0, VertexStride);
            GraphicsDevice.VertexDeclaration = VertexDeclaration;
            GraphicsDevice.Indices = IndexBuffer;
            // Indices are read from the start of IndexBuffer, each offset by BaseVertex; a
            // triangle list of 36 indices needs PrimitiveCount 12.
            GraphicsDevice.DrawIndexedPrimitives(PrimitiveType, BaseVertex, 0, NumberOfVertices, 0, PrimitiveCount);
        }
    }
}
