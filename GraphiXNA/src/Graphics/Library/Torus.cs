/*
 * Builds a torus around the Y axis as an indexed triangle list. It first makes one cross-section
 * circle in the XY plane, offset from the axis, and then copies that circle around Y to form the
 * remaining rings. Finally it joins neighbouring rings with two triangles per quad and uploads the
 * vertices and 16-bit indices.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace GraphiXNA.Graphics.Library
{
    public class Torus : Object3D
    {
        private float HoleRadius;
        private float TorusRadius;
        private int TorusPrecision;

        public Torus(GraphicsDevice graphicsDevice, float holeRadius, float torusRadius, int torusPrecision)
            : base(graphicsDevice)
        {
            GraphicsDevice = graphicsDevice;
            HoleRadius = holeRadius;
            TorusRadius = torusRadius;
            TorusPrecision = torusPrecision;

            // Both the circle and the sweep use torusPrecision + 1 steps, so the last step repeats
            // the first at 360° and keeps the texture seams separate; for example, precision 4
            // gives 25 vertices, 96 indices and 32 triangles.
            NumberOfVertices = (torusPrecision + 1) * (torusPrecision + 1);
            NumberOfIndices = 2 * torusPrecision * torusPrecision * 3;
            PrimitiveType = PrimitiveType.TriangleList;
            PrimitiveCount = NumberOfIndices / 3;
            VertexStride = VertexPositionNormalTexture.SizeInBytes;

            VertexPositionNormalTexture[] Vertices = new VertexPositionNormalTexture[NumberOfVertices];
            short[] Indices = new short[NumberOfIndices];
            // The circle's centre sits at holeRadius + torusRadius on X, which puts its inner edge
            // holeRadius away from the axis.
            float distance = holeRadius + torusRadius;

            Matrix rotationMatrix = Matrix.Identity;
            Vector3 initialVector;

            for (int i = 0; i < torusPrecision + 1; i++)
            {
                rotationMatrix = Matrix.CreateRotationZ(MathHelper.ToRadians(i * 360f / torusPrecision));
                initialVector = Vector3.Transform(new Vector3(torusRadius, 0, 0), rotationMatrix);
                Vertices[i].Position = initialVector + new Vector3(distance, 0, 0);
                Vertices[i].TextureCoordinate.X = 0;
                Vertices[i].TextureCoordinate.Y = (float)i / torusPrecision;
                // Ring 0 normals are the unit direction from the circle centre to the vertex; the
                // offset is left out so it does not tilt them.
                Vertices[i].Normal = Vector3.Normalize(initialVector);
            }

            for (int j = 1; j < torusPrecision + 1; j++)
            {
                for (int i = 0; i < torusPrecision + 1; i++)
                {
                    // Each later ring j rotates both the positions and the normals of ring 0 by j
                    // × 360/precision degrees about Y; a pure rotation keeps the normals at unit
                    // length.
                    rotationMatrix = Matrix.CreateRotationY(MathHelper.ToRadians(j * 360f / torusPrecision));
                    initialVector = Vector3.Transform(Vertices[i].Position, rotationMatrix);
                    Vertices[j * (torusPrecision + 1) + i].Position = initialVector;
                    // U runs from 0 to 2 around the sweep, and V runs from 0 to 1 around the
                    // cross-section.
                    Vertices[j * (torusPrecision + 1) + i].TextureCoordinate.X = 2 * ((float)j) / torusPrecision;
                    Vertices[j * (torusPrecision + 1) + i].TextureCoordinate.Y = Vertices[i].TextureCoordinate.Y;
                    initialVector = Vector3.Transform(Vertices[i].Normal, rotationMatrix);
                    Vertices[j * (torusPrecision + 1) + i].Normal = initialVector;
                }
            }

            for (int j = 0; j < torusPrecision; j++)
            {
                for (int i = 0; i < torusPrecision; i++)
                {
                    // Quad (j, i) starts at index (j × precision + i) × 6, and its two triangles
                    // share the edge between vertex (j, i+1) and vertex (j+1, i).
                    Indices[(j * torusPrecision + i) * 2 * 3 + 0] = (short)(j * (torusPrecision + 1) + i);
                    Indices[(j * torusPrecision + i) * 2 * 3 + 1] = (short)((j + 1) * (torusPrecision + 1) + i);
                    Indices[(j * torusPrecision + i) * 2 * 3 + 2] = (short)(j * (torusPrecision + 1) + i + 1);
                    Indices[((j * torusPrecision + i) * 2 + 1) * 3 + 0] = (short)(j * (torusPrecision + 1) + i + 1);
                    Indices[((j * torusPrecision + i) * 2 + 1) * 3 + 1] = (short)((j + 1) * (torusPrecision + 1) + i);
                    Indices[((j * torusPrecision + i) * 2 + 1) * 3 + 2] = (short)((j + 1) * (torusPrecision + 1) + i + 1);
                }
            }

            VertexBuffer = new VertexBuffer(graphicsDevice, VertexPositionNormalTexture.SizeInBytes * NumberOfVertices, BufferUsage.WriteOnly);
            IndexBuffer = new IndexBuffer(graphicsDevice, 2 * NumberOfIndices, BufferUsage.WriteOnly, IndexElementSize.SixteenBits);

            VertexBuffer.SetData(Vertices);
            IndexBuffer.SetData(Indices);
            VertexDeclaration = new VertexDeclaration(graphicsDevice, VertexPositionNormalTexture.VertexElements);
        }
    }
}
