/*
 * Base for materials that wrap one Effect and draw geometry through every pass of its current
 * technique. A subclass stores its effect in _Effect and implements SetWorld to push per-object
 * matrices. Callers run Begin, which lets the subclass set per-frame parameters in OnBegin before
 * starting the effect, then SetWorld and one or more Draw calls, then End. Each draw method calls
 * OnBeginPass once and then repeats the same device draw inside every pass, so a multi-pass
 * technique renders the geometry once per pass.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

using GraphiXNA;
using GraphiXNA.Cameras;
using GraphiXNA.Graphics;
using GraphiXNA.Graphics.Library;

namespace GraphiXNA.Materials
{
    /// <summary>
    /// Base Material
    /// </summary>
    public abstract class MaterialEffect
    {
        internal GraphicsDevice GraphicsDevice = null;

        /// <summary>
        /// Assigned by each subclass constructor. Every method here dereferences it, so it must be
        /// set before Begin.
        /// </summary>
        internal Effect _Effect = null;

        public MaterialEffect(GraphicsDevice graphicsDevice)
        {
            ResourceManager manager = ResourceManager.FindBy(graphicsDevice);
            GraphicsDevice = graphicsDevice;
        }

        /// <summary>
        /// Hook run by Begin before the effect starts, for parameters that stay fixed across the
        /// draws between Begin and End.
        /// </summary>
        internal virtual void OnBegin() { }
        /// <summary>
        /// Hook run once at the start of each draw method, before its pass loop.
        /// </summary>
        internal virtual void OnBeginPass() { }
        public void Begin()
        {
            OnBegin();
            _Effect.Begin();
        }

        /// <summary>
        /// Draws every part of every mesh in a model, between Begin and End. Bone transforms are
        /// first copied in absolute form, so each mesh is placed relative to the model root, and
        /// are then combined with the given world matrix.
        /// </summary>
        public void Draw(Model model, Matrix world)
        {
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            Matrix world_transform = Matrix.Identity;

            for (int i = 0; i < model.Meshes.Count; ++i)
            {
                ModelMesh modelMesh = model.Meshes[i];
                GraphicsDevice.Indices = modelMesh.IndexBuffer;

                for (int j = 0; j < modelMesh.MeshParts.Count; ++j)
                {
                    ModelMeshPart meshPart = modelMesh.MeshParts[j];

                    GraphicsDevice.Vertices[0].SetSource
                    (
                        modelMesh.VertexBuffer,
                        meshPart.StreamOffset,
                        meshPart.VertexStride
                    );

                    GraphicsDevice.VertexDeclaration = meshPart.VertexDeclaration;

                    // The mesh's parent-bone transform is applied before world. For example, a
                    // bone offset by (0, 2, 0) in a model placed at world translation (10, 0, 0)
                    // ends at (10, 2, 0). SetWorld then uses the active camera.
                    world_transform = transforms[model.Meshes[i].ParentBone.Index] * world;
                    SetWorld(ref world_transform);
                    DrawIndexedPrimitives
                    (
                        PrimitiveType.TriangleList,
                        meshPart.BaseVertex,
                        0,
                        meshPart.NumVertices,
                        meshPart.StartIndex,
                        meshPart.PrimitiveCount
                    );

                }
            }
        }

        /// <summary>
        /// Draws one mesh's parts with whatever world matrix was last passed to SetWorld. Nothing
        /// here sets it, so the caller must.
        /// </summary>
        public void Draw(ModelMesh modelMesh)
        {
            GraphicsDevice.Indices = modelMesh.IndexBuffer;

            for (int i = 0; i < modelMesh.MeshParts.Count; ++i)
            {
                var part = modelMesh.MeshParts[i];

                GraphicsDevice.Vertices[0].SetSource(modelMesh.VertexBuffer, part.StreamOffset, part.VertexStride);
                GraphicsDevice.VertexDeclaration = part.VertexDeclaration;
                DrawIndexedPrimitives(PrimitiveType.TriangleList, part.BaseVertex, 0, part.NumVertices, part.StartIndex, part.PrimitiveCount);
            }
        }

        /// <summary>
        /// Issues the same indexed draw once per pass of the current technique, using whatever
        /// vertex and index buffers are bound on the device.
        /// </summary>
        public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex, int numVertices, int startIndex, int primitiveCount)
        {
            OnBeginPass();
            for (int i = 0; i < _Effect.CurrentTechnique.Passes.Count; ++i)
            {
                var pass = _Effect.CurrentTechnique.Passes[i];
                pass.Begin();
                GraphicsDevice.DrawIndexedPrimitives(primitiveType, baseVertex, minVertexIndex, numVertices, startIndex, primitiveCount);
                pass.End();
            }
        }

        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount)
        {
            OnBeginPass();
            for (int i = 0; i < _Effect.CurrentTechnique.Passes.Count; ++i)
            {
                var pass = _Effect.CurrentTechnique.Passes[i];
                pass.Begin();
                GraphicsDevice.DrawPrimitives(primitiveType, startVertex, primitiveCount);
                pass.End();
            }
        }

        /// <summary>
        /// This overload takes 32-bit int indices; the one below takes 16-bit short indices. Both
        /// draw vertices held in user arrays rather than in device buffers.
        /// </summary>
        public void DrawUserIndexedPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int numVertices, int[] indexData, int indexOffset, int primitiveCount)
            where T : struct
        {
            OnBeginPass();
            for (int i = 0; i < _Effect.CurrentTechnique.Passes.Count; ++i)
            {
                var pass = _Effect.CurrentTechnique.Passes[i];
                pass.Begin();
                GraphicsDevice.DrawUserIndexedPrimitives<T>(primitiveType, vertexData, vertexOffset, numVertices, indexData, indexOffset, primitiveCount);
                pass.End();
            }
        }

        public void DrawUserIndexedPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int numVertices, short[] indexData, int indexOffset, int primitiveCount)
            where T : struct
        {
            OnBeginPass();
            for (int i = 0; i < _Effect.CurrentTechnique.Passes.Count; ++i)
            {
                var pass = _Effect.CurrentTechnique.Passes[i];
                pass.Begin();
                GraphicsDevice.DrawUserIndexedPrimitives<T>(primitiveType, vertexData, vertexOffset, numVertices, indexData, indexOffset, primitiveCount);
                pass.End();
            }
        }

        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount)
            where T : struct
        {
            OnBeginPass();
            for (int i = 0; i < _Effect.CurrentTechnique.Passes.Count; ++i)
            {
                var pass = _Effect.CurrentTechnique.Passes[i];
                pass.Begin();
                GraphicsDevice.DrawUserPrimitives<T>(primitiveType, vertexData, vertexOffset, primitiveCount);
                pass.End();
            }
        }

        /// <summary>
        /// renderable.Draw is called once inside each pass and supplies the geometry itself.
        /// </summary>
        public void Draw(IRenderable renderable)
        {
            OnBeginPass();
            for (int i = 0; i < _Effect.CurrentTechnique.Passes.Count; ++i)
            {
                var pass = _Effect.CurrentTechnique.Passes[i];
                pass.Begin();
                renderable.Draw();
                pass.End();
            }
        }
        /// <summary>
        /// Same pass loop as the IRenderable overload, applied to an Object3D.
        /// </summary>
        public void Draw(Object3D obj)
        {
            OnBeginPass();
            for (int i = 0; i < _Effect.CurrentTechnique.Passes.Count; ++i)
            {
                var pass = _Effect.CurrentTechnique.Passes[i];
                pass.Begin();
                obj.Draw();
                pass.End();
            }
        }

        /// <summary>
        /// Ends the effect started by Begin; each Begin needs a matching End.
        /// </summary>
        public void End()
        {
            _Effect.End();
        }

        /// <summary>
        /// Set The World Matrix To Active Camera.
        /// </summary>
        /// <param name="world"></param>
        public void SetWorld(Matrix world)
        {
            // Camera's static constructor stores a default camera in _ActiveCamera, so this works
            // before any camera has been activated.
            SetWorld(Camera._ActiveCamera, ref world);
        }
        /// <summary>
        /// Set The World Matrix To Active Camera.
        /// </summary>
        /// <param name="world"></param>
        public void SetWorld(ref Matrix world)
        {
            // Passes the matrix by reference, avoiding a copy of the 16-float struct.
            SetWorld(Camera._ActiveCamera, ref world);
        }
        /// <summary>
        /// Set The World Matrix To Passed Camera.
        /// </summary>
        /// <param name="world"></param>
        public void SetWorld(Camera camera, Matrix world)
        {
            SetWorld(camera, ref world);
        }
        /// <summary>
        /// Set The World Matrix To Passed Camera.
        /// </summary>
        /// <param name="world"></param>
        public abstract void SetWorld(Camera camera, ref Matrix world);

        /// <summary>
        /// Update Routine
        /// </summary>
        /// <param name="gameTime"></param>
        public virtual void Update(GameTime gameTime) { }
    }
}
