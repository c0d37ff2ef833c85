/*
 * Builds a flat, textured grid mesh in the XY plane, with Z always 0, and uploads it to vertex and
 * index buffers on the GraphicsDevice. The constructor fills the inherited drawing fields, lays
 * out (xSegments + 1) × (zSegments + 1) vertices column by column, and then emits two triangles
 * per cell as a triangle list with 32-bit indices. The size and centre arguments named for z end
 * up on the Y axis.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace GraphiXNA.Graphics.Library
{
    public class PlaneXY : Object3D
    {
        public PlaneXY(GraphicsDevice graphicsDevice, float xSize, float zSize, float xCenter, float zCenter, int xSegments, int zSegments)
            : base(graphicsDevice)
        {
            // These are vertex counts per axis: n segments need n + 1 vertices.
            int totalCellsInX = xSegments + 1;
            int totalCellsInZ = zSegments + 1;

            #region Setting up Variables

            this.VertexStride = VertexPositionTexture.SizeInBytes;
            this.VertexDeclaration = new VertexDeclaration(GraphicsDevice, VertexPositionTexture.VertexElements);
            this.BaseVertex = 0;
            this.PrimitiveType = PrimitiveType.TriangleList;
            this.PrimitiveCount = xSegments * zSegments * 2;
            this.NumberOfVertices = totalCellsInX * totalCellsInZ;

            // initializing the attributes of the vertexBuffer 
            float deltaX = xSize / (2 * xSegments);
            // Each delta is half a cell, so (2 × counter − segments) × delta runs from −size/2 to
            // +size/2; for example, xSize 10 and xSegments 2 give delta 2.5 and X values of −5, 0
            // and 5 around xCenter.
            float deltaZ = zSize / (2 * zSegments);
            VertexPositionTexture[] Plane = new VertexPositionTexture[this.NumberOfVertices];
            int index = 0;

            #endregion Setting up Variables

            #region Generating Plane

            // The float loop counters make counter / segments below a float division, so texture
            // coordinates run from 0 to 1 instead of being truncated to whole numbers.
            for (float counterOfX = 0; counterOfX < totalCellsInX; counterOfX++)
            {
                for (float counterOfZ = 0; counterOfZ < totalCellsInZ; counterOfZ++)
                {
                    Plane[index].Position.X = xCenter + (2 * counterOfX - xSegments) * deltaX;
                    Plane[index].Position.Z = 0;
                    Plane[index].Position.Y = zCenter + (2 * counterOfZ - zSegments) * deltaZ;

                    Plane[index].TextureCoordinate.X = counterOfX / xSegments;
                    Plane[index].TextureCoordinate.Y = counterOfZ / zSegments;

                    index++;
                }
            }

            #endregion Generating Plane

            #region Generating Indices

            int[] Indices = new int[this.PrimitiveCount * 3];
            index = 0;

            // Vertex (i, j) sits at i × totalCellsInZ + j, matching the generation order; each
            // cell yields the triangles (i,j),(i,j+1),(i+1,j) and (i+1,j),(i,j+1),(i+1,j+1).
            for (int i = 0; i < xSegments; i++)
            {
                for (int j = 0; j < zSegments; j++)
                {
                    // triangle  0
                    Indices[index++] = i * totalCellsInZ + j;
                    Indices[index++] = i * totalCellsInZ + j + 1;
                    Indices[index++] = (i + 1) * totalCellsInZ + j;

                    // triangle  1
                    Indices[index++] = (i + 1) * totalCellsInZ + j;
                    Indices[index++] = i * totalCellsInZ + j + 1;
                    Indices[index++] = (i + 1) * totalCellsInZ + j + 1;
                }
            }
            #endregion Generating Indices

            #region Writing the Vertices In the Buffer
            // Initialize the vertex buffer, allocating memory for each vertex.
            VertexBuffer = new VertexBuffer(graphicsDevice, Plane.Length * VertexPositionTexture.SizeInBytes, BufferUsage.WriteOnly);
            VertexBuffer.SetData(Plane);
            // The byte size uses 4 per index because the buffer holds 32-bit indices.
            IndexBuffer = new IndexBuffer(graphicsDevice, 4 * Indices.Length, BufferUsage.WriteOnly, IndexElementSize.ThirtyTwoBits);
            IndexBuffer.SetData(Indices);
            #endregion Writing the Vertices In the Buffer
        }
    }
}
