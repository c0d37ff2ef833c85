// Stand-in for the Microsoft XNA Framework 3.1, not the real one: a headless graphics device. It keeps the state
// that is set on it, checks each draw call against the buffers that are set (as a device would, it throws on a
// range that they don't hold) and rasterises nothing. With XNA_TRACE=1 it prints one line per draw call: the
// effect (asset name) and technique in use, the primitive type and count, the render target, and the texture set
// on sampler 0 (its asset name, or the render target it comes from).
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public interface IGraphicsDeviceService
    {
        event EventHandler DeviceCreated;
        event EventHandler DeviceDisposing;
        event EventHandler DeviceReset;
        event EventHandler DeviceResetting;
        GraphicsDevice GraphicsDevice { get; }
    }

    /// <summary>
    /// Holds only the back buffer size, unlike XNA's PresentationParameters, which also carries the
    /// back buffer format, depth stencil format, multisampling, presentation interval and window
    /// settings.
    /// </summary>
    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
    }

    /// <summary>
    /// This stub has no MinDepth, MaxDepth, AspectRatio, Project or Unproject, all of which XNA's
    /// Viewport has.
    /// </summary>
    public struct Viewport
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    /// <summary>
    /// Holds only a handful of XNA's render states; stencil, fog, fill mode, scissor test, color
    /// write channels and the rest are absent, so code that sets them will not compile against this
    /// stub.
    /// </summary>
    public class RenderState
    {
        public bool AlphaBlendEnable { get; set; }
        public BlendFunction AlphaBlendOperation { get; set; } = BlendFunction.Add;
        public Blend SourceBlend { get; set; } = Blend.One;
        public Blend DestinationBlend { get; set; } = Blend.Zero;
        public Blend AlphaSourceBlend { get; set; } = Blend.One;
        public Blend AlphaDestinationBlend { get; set; } = Blend.Zero;
        public bool AlphaTestEnable { get; set; }
        public CompareFunction AlphaFunction { get; set; } = CompareFunction.Always;
        public int ReferenceAlpha { get; set; }
        public bool DepthBufferEnable { get; set; } = true;
        public bool DepthBufferWriteEnable { get; set; } = true;
        public CullMode CullMode { get; set; } = CullMode.CullCounterClockwiseFace;
        public bool PointSpriteEnable { get; set; }
        public float PointSizeMax { get; set; } = 64;

        internal RenderState Save() { return (RenderState)MemberwiseClone(); }

        internal void Restore(RenderState saved)
        {
            foreach (var property in typeof(RenderState).GetProperties())
                property.SetValue(this, property.GetValue(saved));
        }
    }

    public sealed class VertexStream
    {
        internal VertexBuffer Buffer;
        internal int Offset;
        internal int Stride;

        public void SetSource(VertexBuffer vb, int offsetInBytes, int vertexStride)
        {
            Buffer = vb;
            Offset = offsetInBytes;
            Stride = vertexStride;
        }
    }

    /// <summary>
    /// Only stream 0 exists, so any other index throws IndexOutOfRangeException, unlike XNA, where
    /// the device exposes several vertex streams.
    /// </summary>
    public sealed class VertexStreamCollection
    {
        private VertexStream[] streams = { new VertexStream() };

        public VertexStream this[int index] { get { return streams[index]; } }
    }

    public sealed class TextureCollection
    {
        private Texture[] textures = new Texture[16];

        public Texture this[int index]
        {
            get { return textures[index]; }
            set { textures[index] = value; }
        }
    }

    public class GraphicsDevice
    {
        private RenderTarget[] renderTargets = new RenderTarget[4];

        internal EffectPass ActivePass;

        /// <summary>
        /// Internal here, so only this assembly can make a device, unlike XNA, whose GraphicsDevice
        /// constructor is public and takes an adapter, device type, window handle and presentation
        /// parameters.
        /// </summary>
        internal GraphicsDevice(PresentationParameters presentationParameters)
        {
            PresentationParameters = presentationParameters;
            RenderState = new RenderState();
            Textures = new TextureCollection();
            Vertices = new VertexStreamCollection();
            SetRenderTarget(0, null);
        }

        public PresentationParameters PresentationParameters { get; private set; }
        public RenderState RenderState { get; private set; }
        public TextureCollection Textures { get; private set; }
        public VertexStreamCollection Vertices { get; private set; }
        public VertexDeclaration VertexDeclaration { get; set; }
        public IndexBuffer Indices { get; set; }
        public Viewport Viewport { get; set; }

        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget)
        {
            renderTargets[renderTargetIndex] = renderTarget;
            if (renderTargetIndex != 0)
                return;
            Viewport viewport = new Viewport();
            viewport.Width = renderTarget == null ? PresentationParameters.BackBufferWidth : renderTarget.Width;
            viewport.Height = renderTarget == null ? PresentationParameters.BackBufferHeight : renderTarget.Height;
            Viewport = viewport;
        }

        public RenderTarget GetRenderTarget(int renderTargetIndex)
        {
            return renderTargets[renderTargetIndex];
        }

        /// <summary>Nothing is rasterised, so there is nothing to clear.</summary>
        public void Clear(ClearOptions options, Color color, float depth, int stencil) { }

        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount)
        {
            CheckRange(startVertex, VertexCount(primitiveType, primitiveCount), StreamVertexCount(), "vertices in the vertex buffer");
            Trace(primitiveType, primitiveCount);
        }

        public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex, int numVertices, int startIndex, int primitiveCount)
        {
            if (Indices == null)
                throw new InvalidOperationException("An index buffer must be set on the device before DrawIndexedPrimitives.");
            int count = VertexCount(primitiveType, primitiveCount);
            CheckRange(startIndex, count, Indices.Data.Length, "indices in the index buffer");
            CheckRange(baseVertex + minVertexIndex, numVertices, StreamVertexCount(), "vertices in the vertex buffer");
            CheckIndices(Indices.Data, startIndex, count, minVertexIndex, numVertices);
            Trace(primitiveType, primitiveCount);
        }

        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount) where T : struct
        {
            CheckRange(vertexOffset, VertexCount(primitiveType, primitiveCount), vertexData.Length, "vertices in the vertex data");
            Trace(primitiveType, primitiveCount);
        }

        public void DrawUserIndexedPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int numVertices, int[] indexData, int indexOffset, int primitiveCount) where T : struct
        {
            DrawUserIndexed(primitiveType, vertexData.Length, vertexOffset, numVertices, indexData, indexOffset, primitiveCount);
        }

        public void DrawUserIndexedPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int numVertices, short[] indexData, int indexOffset, int primitiveCount) where T : struct
        {
            DrawUserIndexed(primitiveType, vertexData.Length, vertexOffset, numVertices, Array.ConvertAll(indexData, i => (int)i), indexOffset, primitiveCount);
        }

        private void DrawUserIndexed(PrimitiveType primitiveType, int vertexLength, int vertexOffset, int numVertices, int[] indexData, int indexOffset, int primitiveCount)
        {
            int count = VertexCount(primitiveType, primitiveCount);
            CheckRange(indexOffset, count, indexData.Length, "indices in the index data");
            CheckRange(vertexOffset, numVertices, vertexLength, "vertices in the vertex data");
            CheckIndices(indexData, indexOffset, count, 0, numVertices);
            Trace(primitiveType, primitiveCount);
        }

        private static int VertexCount(PrimitiveType primitiveType, int primitiveCount)
        {
            if (primitiveCount <= 0)
                throw new ArgumentOutOfRangeException("primitiveCount", "The primitive count must be greater than zero.");
            switch (primitiveType)
            {
                case PrimitiveType.PointList: return primitiveCount;
                case PrimitiveType.LineList: return primitiveCount * 2;
                case PrimitiveType.LineStrip: return primitiveCount + 1;
                case PrimitiveType.TriangleList: return primitiveCount * 3;
                default: return primitiveCount + 2;
            }
        }

        private int StreamVertexCount()
        {
            VertexStream stream = Vertices[0];
            if (stream.Buffer == null)
                throw new InvalidOperationException("A vertex buffer must be set on stream 0 before drawing.");
            return (stream.Buffer.SizeInBytes - stream.Offset) / stream.Stride;
        }

        private static void CheckRange(int start, int count, int available, string what)
        {
            if (start < 0 || start + count > available)
                throw new InvalidOperationException("The draw call reads " + what + " from " + start + " to " + (start + count - 1) + ", but only " + available + " are there.");
        }

        private static void CheckIndices(int[] indices, int start, int count, int minVertexIndex, int numVertices)
        {
            for (int i = start; i < start + count; i++)
                if (indices[i] < minVertexIndex || indices[i] >= minVertexIndex + numVertices)
                    throw new InvalidOperationException("Index " + indices[i] + " at " + i + " is outside the " + numVertices + " vertices from " + minVertexIndex + ".");
        }

        private void Trace(PrimitiveType primitiveType, int primitiveCount)
        {
            if (ActivePass == null)
                throw new InvalidOperationException("An effect pass must be begun before draw operations may be performed.");
            if (VertexDeclaration == null)
                throw new InvalidOperationException("A valid vertex declaration must be set on the device before any draw operations may be performed.");
            if (Environment.GetEnvironmentVariable("XNA_TRACE") != "1")
                return;
            Effect effect = ActivePass.Effect;
            Console.WriteLine("draw " + (effect.Name ?? effect.GetType().Name) + "/" + effect.CurrentTechnique.Name + " "
                + primitiveType + " x" + primitiveCount + " -> " + (renderTargets[0] == null ? "backbuffer" : renderTargets[0].ToString())
                + (Textures[0] == null ? "" : " with " + Textures[0].Name));
        }
    }
}
