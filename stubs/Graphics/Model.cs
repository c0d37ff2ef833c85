// Stand-in for the Microsoft XNA Framework 3.1, not the real one: models. Art is missing, so every model the
// ContentManager loads is a blank one: one bone, one mesh, one part with a BasicEffect, and buffers that hold
// one triangle.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// This stub's bone has no Name, Parent or Children, which XNA's ModelBone has, so a bone
    /// hierarchy cannot be walked.
    /// </summary>
    public sealed class ModelBone
    {
        internal ModelBone(int index, Matrix transform)
        {
            Index = index;
            Transform = transform;
        }

        public int Index { get; private set; }
        public Matrix Transform { get; set; }
    }

    public sealed class ModelBoneCollection : ReadOnlyCollection<ModelBone>
    {
        internal ModelBoneCollection(IList<ModelBone> bones) : base(bones) { }
    }

    public sealed class ModelMeshCollection : ReadOnlyCollection<ModelMesh>
    {
        internal ModelMeshCollection(IList<ModelMesh> meshes) : base(meshes) { }
    }

    public sealed class ModelMeshPartCollection : ReadOnlyCollection<ModelMeshPart>
    {
        internal ModelMeshPartCollection(IList<ModelMeshPart> parts) : base(parts) { }
    }

    public sealed class ModelEffectCollection : ReadOnlyCollection<Effect>
    {
        internal ModelEffectCollection(IList<Effect> effects) : base(effects) { }
    }

    public sealed class ModelMeshPart
    {
        public Effect Effect { get; set; }
        public int StreamOffset { get; internal set; }
        public int VertexStride { get; internal set; }
        public VertexDeclaration VertexDeclaration { get; internal set; }
        public int BaseVertex { get; internal set; }
        public int NumVertices { get; internal set; }
        public int StartIndex { get; internal set; }
        public int PrimitiveCount { get; internal set; }
    }

    /// <summary>
    /// XNA's ModelMesh also has Name, BoundingSphere and Tag; this stub has none of them.
    /// </summary>
    public sealed class ModelMesh
    {
        private GraphicsDevice graphicsDevice;

        internal ModelMesh(GraphicsDevice graphicsDevice, ModelBone parentBone, VertexBuffer vertexBuffer, IndexBuffer indexBuffer, IList<ModelMeshPart> parts)
        {
            this.graphicsDevice = graphicsDevice;
            ParentBone = parentBone;
            VertexBuffer = vertexBuffer;
            IndexBuffer = indexBuffer;
            MeshParts = new ModelMeshPartCollection(parts);
        }

        public ModelBone ParentBone { get; private set; }
        public VertexBuffer VertexBuffer { get; private set; }
        public IndexBuffer IndexBuffer { get; private set; }
        public ModelMeshPartCollection MeshParts { get; private set; }

        public ModelEffectCollection Effects
        {
            get { return new ModelEffectCollection(MeshParts.Select(p => p.Effect).Distinct().ToList()); }
        }

        public void Draw()
        {
            foreach (ModelMeshPart part in MeshParts)
            {
                graphicsDevice.Vertices[0].SetSource(VertexBuffer, part.StreamOffset, part.VertexStride);
                graphicsDevice.Indices = IndexBuffer;
                graphicsDevice.VertexDeclaration = part.VertexDeclaration;
                part.Effect.Begin();
                for (int i = 0; i < part.Effect.CurrentTechnique.Passes.Count; i++)
                {
                    EffectPass pass = part.Effect.CurrentTechnique.Passes[i];
                    pass.Begin();
                    graphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, part.BaseVertex, 0, part.NumVertices, part.StartIndex, part.PrimitiveCount);
                    pass.End();
                }
                part.Effect.End();
            }
        }
    }

    /// <summary>
    /// XNA's Model also has Root, Tag, CopyBoneTransformsFrom and CopyBoneTransformsTo; this stub
    /// has only the bone and mesh collections and the absolute copy.
    /// </summary>
    public sealed class Model
    {
        internal Model(ModelBoneCollection bones, ModelMeshCollection meshes)
        {
            Bones = bones;
            Meshes = meshes;
        }

        public ModelBoneCollection Bones { get; private set; }
        public ModelMeshCollection Meshes { get; private set; }

        /// <summary>Blank models have only a root bone, so each bone's absolute transform is its own.</summary>
        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
        {
            for (int i = 0; i < Bones.Count; i++)
                destinationBoneTransforms[i] = Bones[i].Transform;
        }

        /// <summary>The blank model that stands for missing art.</summary>
        internal static Model Blank(GraphicsDevice device)
        {
            ModelBone root = new ModelBone(0, Matrix.Identity);
            VertexBuffer vertices = new VertexBuffer(device, VertexPositionNormalTexture.SizeInBytes * 3, BufferUsage.WriteOnly);
            vertices.SetData(new VertexPositionNormalTexture[3]);
            IndexBuffer indices = new IndexBuffer(device, 6, BufferUsage.WriteOnly, IndexElementSize.SixteenBits);
            indices.SetData(new short[] { 0, 1, 2 });
            ModelMeshPart part = new ModelMeshPart();
            part.Effect = new BasicEffect(device, null);
            part.VertexStride = VertexPositionNormalTexture.SizeInBytes;
            part.VertexDeclaration = new VertexDeclaration(device, VertexPositionNormalTexture.VertexElements);
            part.NumVertices = 3;
            part.PrimitiveCount = 1;
            ModelMesh mesh = new ModelMesh(device, root, vertices, indices, new[] { part });
            return new Model(new ModelBoneCollection(new[] { root }), new ModelMeshCollection(new[] { mesh }));
        }
    }
}
