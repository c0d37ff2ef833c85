/*
 * Generates a UV sphere of the given radius centred at the origin and stores it as one indexed
 * triangle strip. The constructor records the sizes and the Object3D counts and then calls
 * LoadContent. LoadContent fills the vertices ring by ring from the top pole (+Y) to the bottom,
 * builds the strip indices and uploads both buffers.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace GraphiXNA.Graphics.Library
{
    public class Sphere : Object3D
    {
        private float Radius = 5.0f;
        private int Rings = 5;
        private int Segments = 20;

        public Sphere(GraphicsDevice graphicsDevice, float radius, int rings, int segments)
            : base(graphicsDevice)
        {
            Radius = radius;
            Rings = rings;
            Segments = segments;

            // Each ring repeats its first vertex at the end (segments + 1) so the texture seam
            // gets distinct U values; for example, 5 rings and 20 segments give 126 vertices, 210
            // indices and 208 strip triangles.
            NumberOfVertices = (rings + 1) * (segments + 1);
            NumberOfIndices = 2 * rings * (segments + 1);
            PrimitiveCount = NumberOfIndices - 2;
            PrimitiveType = PrimitiveType.TriangleStrip;
            VertexStride = VertexPositionNormalTexture.SizeInBytes;

            LoadContent();
        }

        private void LoadContent()
        {
            VertexPositionNormalTexture[] vertices = new VertexPositionNormalTexture[NumberOfVertices];
            short[] indices = new short[NumberOfIndices];

            // The ring angle spans 0 to π, so y = cos runs from +1 to −1 and the ring radius, sin,
            // is 0 at both poles.
            float deltaRingAngle = MathHelper.Pi / Rings;
            float deltaSegmentAngle = (float)(2.0 * MathHelper.Pi / Segments);
            int vertexOffset = 0;
            int indexOffset = 0;
            short vertexIndex = 0;

            for (int i = 0; i < Rings + 1; i++)
            {
                float r0 = (float)Math.Sin(i * deltaRingAngle);
                float y0 = (float)Math.Cos(i * deltaRingAngle);
                for (int j = 0; j < Segments + 1; j++)
                {
                    float x0 = r0 * (float)Math.Sin(j * deltaSegmentAngle);
                    float z0 = r0 * (float)Math.Cos(j * deltaSegmentAngle);

                    vertices[vertexOffset].Position = new Vector3(x0 * Radius, y0 * Radius, z0 * Radius);
                    // The normal is the position vector itself, which points outward from the
                    // centre and has length Radius.
                    vertices[vertexOffset].Normal = vertices[vertexOffset].Position;

                    vertices[vertexOffset].TextureCoordinate.X = (float)-j / Segments;
                    vertices[vertexOffset].TextureCoordinate.Y = (float)i / Rings;
                    vertexOffset++;

                    // The last ring gets no indices; every other vertex is paired with the one
                    // directly below it (index + Segments + 1), and because vertexIndex counts
                    // only those vertices it equals i × (Segments + 1) + j.
                    if (i != (Rings))
                    {
                        indices[indexOffset] = vertexIndex;
                        indices[indexOffset + 1] = (short)(vertexIndex + Segments + 1);
                        vertexIndex++;
                        indexOffset += 2;
                    }
                }
            }

            VertexBuffer = new VertexBuffer(GraphicsDevice, VertexPositionNormalTexture.SizeInBytes * NumberOfVertices, BufferUsage.WriteOnly);
            // 16-bit indices take 2 bytes each, and a vertex number above 32767 does not fit in a
            // short index.
            IndexBuffer = new IndexBuffer(GraphicsDevice, 2 * NumberOfIndices, BufferUsage.WriteOnly, IndexElementSize.SixteenBits);

            VertexBuffer.SetData(vertices);
            IndexBuffer.SetData(indices);            
            VertexDeclaration = new VertexDeclaration(GraphicsDevice, VertexPositionNormalTexture.VertexElements);
        }
    }
}
