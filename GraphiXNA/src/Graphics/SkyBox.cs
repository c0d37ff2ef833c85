/*
 * Renders an environment cube around the viewer. The constructor builds an eight-corner cube,
 * stores its twelve triangles as 36 indices, uploads both to write-only buffers and caches the sky
 * effect with its two parameters. Draw removes the translation from the active camera's view so
 * the box stays centered on the eye, and combines that view with the projection. It then draws
 * with depth testing and writing off, so anything drawn later covers the sky, and turns depth
 * state back on afterward.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GraphiXNA.Vertex;
using GraphiXNA.Cameras;

namespace GraphiXNA.Graphics
{
    /// <summary>
    /// A sky box built using a cube texture.
    /// </summary>
    public class SkyBox
    {
        // Box Object Settings

        private VertexPositionOnly[] verts = new VertexPositionOnly[8];
        /// <summary>
        /// Six faces, two triangles per face, three indices per triangle.
        /// </summary>
        private short[] indices = new short[36];

        /// <summary>
        /// Corners lie at plus or minus this value on each axis, so the default box spans 20 units
        /// per side.
        /// </summary>
        private float size = 10.0f;

        private Effect skyEffect = null;
        /// <summary>
        /// Scratch matrix reused by Draw: it first holds the camera view and then the view times
        /// projection product.
        /// </summary>
        internal Matrix _SkyBox = Matrix.Identity;
        private EffectParameter Environment = null;
        private EffectParameter WorldViewProjection = null;

        private VertexBuffer m_vb = null;
        private IndexBuffer m_ib = null;
        private VertexDeclaration decl = null;

        private TextureCube cube = null;

        private GraphicsDevice GraphicsDevice = null;

        /// <summary>
        /// The device is taken from the cube texture, so the buffers and effect are created on the
        /// same device as the texture.
        /// </summary>
        public SkyBox(TextureCube cubeTexture)
        {
            cube = cubeTexture;
            GraphicsDevice = cubeTexture.GraphicsDevice;

            verts[0].Position = new Vector3(-size, size, -size);
            verts[1].Position = new Vector3(size, size, -size);
            verts[2].Position = new Vector3(-size, -size, -size);
            verts[3].Position = new Vector3(size, -size, -size);
            verts[4].Position = new Vector3(-size, size, size);
            verts[5].Position = new Vector3(size, size, size);
            verts[6].Position = new Vector3(-size, -size, size);
            verts[7].Position = new Vector3(size, -size, size);

            // Write position in indices; after the six faces it reaches exactly 36.
            int j = 0;

            // Back
            indices[j++] = 0;
            indices[j++] = 3;
            indices[j++] = 1;
            indices[j++] = 0;
            indices[j++] = 2;
            indices[j++] = 3;

            // Sky
            indices[j++] = 0;
            indices[j++] = 1;
            indices[j++] = 4;
            indices[j++] = 1;
            indices[j++] = 5;
            indices[j++] = 4;

            // Left
            indices[j++] = 0;
            indices[j++] = 4;
            indices[j++] = 2;
            indices[j++] = 2;
            indices[j++] = 4;
            indices[j++] = 6;

            // Right
            indices[j++] = 1;
            indices[j++] = 7;
            indices[j++] = 5;
            indices[j++] = 1;
            indices[j++] = 3;
            indices[j++] = 7;

            // Front
            indices[j++] = 4;
            indices[j++] = 5;
            indices[j++] = 6;
            indices[j++] = 5;
            indices[j++] = 7;
            indices[j++] = 6;

            // Ground
            indices[j++] = 2;
            indices[j++] = 6;
            indices[j++] = 3;
            indices[j++] = 3;
            indices[j++] = 6;
            indices[j++] = 7;

            // Sizes are in bytes: 8 vertices times the vertex stride, and 36 shorts at two bytes
            // each, which is 72 bytes.
            m_vb = new VertexBuffer(GraphicsDevice, 8 * VertexPositionOnly.StrideSize, BufferUsage.WriteOnly);
            m_ib = new IndexBuffer(GraphicsDevice, 36 * sizeof(short), BufferUsage.WriteOnly, IndexElementSize.SixteenBits);
            decl = new VertexDeclaration(GraphicsDevice, VertexPositionOnly.VertexElements);

            m_vb.SetData<VertexPositionOnly>(verts);
            m_ib.SetData<short>(indices);

            skyEffect = ResourceManager.GetSkyBoxEffect(GraphicsDevice, false);
            Environment = skyEffect.Parameters["Environment"];
            WorldViewProjection = skyEffect.Parameters["WorldViewProjection"];
        }

        public void Draw()
        {
            // Needs an active camera; its view and projection are read again on every call.
            _SkyBox = Camera._ActiveCamera._View;
            // Dropping the camera position keeps only the rotation, so the box moves with the eye
            // and never appears to come closer.
            _SkyBox.Translation = Vector3.Zero;
            Matrix.Multiply(ref _SkyBox, ref Camera._ActiveCamera._Projection, out _SkyBox);

            GraphicsDevice.Vertices[0].SetSource(m_vb, 0, VertexPositionOnly.StrideSize);
            GraphicsDevice.Indices = m_ib;
            GraphicsDevice.VertexDeclaration = decl;
            // With depth testing and writing both off, the sky neither hides behind nor blocks any
            // geometry drawn after it.
            GraphicsDevice.RenderState.DepthBufferEnable = false;
            GraphicsDevice.RenderState.DepthBufferWriteEnable = false;
            GraphicsDevice.RenderState.CullMode = CullMode.None; // Draw inside

            Environment.SetValue(cube);
            WorldViewProjection.SetValue(_SkyBox);

            // SaveState asks the effect to restore the device state it changes when End is called.
            skyEffect.Begin(SaveStateMode.SaveState);
            // Only the first pass of the current technique is drawn.
            skyEffect.CurrentTechnique.Passes[0].Begin();

            // Draw the faces
            GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, 8, 0, 12);

            skyEffect.CurrentTechnique.Passes[0].End();
            skyEffect.End();

            // Turns depth testing and writing back on for whatever is drawn after the sky.
            GraphicsDevice.RenderState.DepthBufferEnable = true;
            GraphicsDevice.RenderState.DepthBufferWriteEnable = true; 
        }
    }
}
