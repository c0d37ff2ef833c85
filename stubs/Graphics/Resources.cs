// Stand-in for the Microsoft XNA Framework 3.1, not the real one: textures, render targets, buffers and vertex
// formats. Buffers keep what is set on them so that the headless device can check draw calls; textures hold no
// pixels, as nothing is rasterised.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
    public abstract class GraphicsResource
    {
        internal GraphicsResource(GraphicsDevice graphicsDevice) { GraphicsDevice = graphicsDevice; }

        public GraphicsDevice GraphicsDevice { get; private set; }

        public string Name { get; set; }
    }

    public abstract class Texture : GraphicsResource
    {
        internal Texture(GraphicsDevice graphicsDevice) : base(graphicsDevice) { }
    }

    public class Texture2D : Texture
    {
        internal Texture2D(GraphicsDevice graphicsDevice, int width, int height) : base(graphicsDevice)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }

        /// <summary>Nothing is rasterised: every texel reads as the default value.</summary>
        public void GetData<T>(T[] data) where T : struct
        {
            if (data.Length > Width * Height)
                throw new ArgumentException("The array is larger than the texture.", "data");
            Array.Clear(data, 0, data.Length);
        }
    }

    public class TextureCube : Texture
    {
        internal TextureCube(GraphicsDevice graphicsDevice) : base(graphicsDevice) { }
    }

    public abstract class RenderTarget : GraphicsResource
    {
        private static int count;
        private int id = ++count;

        internal RenderTarget(GraphicsDevice graphicsDevice, int width, int height) : base(graphicsDevice)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }

        public override string ToString() { return GetType().Name + "#" + id + " " + Width + "x" + Height; }
    }

    public class RenderTarget2D : RenderTarget
    {
        private Texture2D texture;

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base(graphicsDevice, width, height)
        {
            texture = new Texture2D(graphicsDevice, width, height);
            texture.Name = ToString();
        }

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format, RenderTargetUsage usage)
            : this(graphicsDevice, width, height, numberLevels, format) { }

        public Texture2D GetTexture()
        {
            for (int i = 0; i < 4; i++)
                if (GraphicsDevice.GetRenderTarget(i) == this)
                    throw new InvalidOperationException("The render target must not be set on the device when calling GetTexture.");
            return texture;
        }
    }

    public class VertexBuffer : GraphicsResource
    {
        public VertexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage) : base(graphicsDevice)
        {
            SizeInBytes = sizeInBytes;
        }

        public int SizeInBytes { get; private set; }

        public void SetData<T>(T[] data) where T : struct
        {
            // Only the size is checked and the data is dropped, unlike XNA, which copies it into
            // the buffer; the device's range checks need the byte size alone.
            if (Marshal.SizeOf<T>() * data.Length > SizeInBytes)
                throw new ArgumentException("The data is larger than the vertex buffer.", "data");
        }
    }

    public class IndexBuffer : GraphicsResource
    {
        internal int[] Data;

        public IndexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage, IndexElementSize elementSize) : base(graphicsDevice)
        {
            Data = new int[sizeInBytes / (elementSize == IndexElementSize.SixteenBits ? 2 : 4)];
        }

        public void SetData<T>(T[] data) where T : struct
        {
            if (data.Length > Data.Length)
                throw new ArgumentException("The data is larger than the index buffer.", "data");
            for (int i = 0; i < data.Length; i++)
                Data[i] = Convert.ToInt32(data[i]);
        }
    }

    public struct VertexElement
    {
        /// <summary>
        /// Every argument is ignored and the struct keeps nothing, unlike XNA's VertexElement,
        /// which stores stream, offset, format, method, usage and usage index.
        /// </summary>
        public VertexElement(short stream, short offset, VertexElementFormat elementFormat, VertexElementMethod elementMethod, VertexElementUsage elementUsage, byte usageIndex) { }
    }

    public class VertexDeclaration : GraphicsResource
    {
        /// <summary>
        /// The elements are ignored, unlike XNA, whose VertexDeclaration keeps them and returns
        /// them from GetVertexElements.
        /// </summary>
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements) : base(graphicsDevice) { }
    }

    public struct VertexPositionTexture
    {
        public Vector3 Position;
        public Vector2 TextureCoordinate;

        public VertexPositionTexture(Vector3 position, Vector2 textureCoordinate)
        {
            Position = position;
            TextureCoordinate = textureCoordinate;
        }

        public const int SizeInBytes = 20;

        public static readonly VertexElement[] VertexElements =
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
        };
    }

    /// <summary>
    /// Unlike XNA's VertexPositionColor, this stub has no SizeInBytes constant.
    /// </summary>
    public struct VertexPositionColor
    {
        public Vector3 Position;
        public Color Color;

        public VertexPositionColor(Vector3 position, Color color)
        {
            Position = position;
            Color = color;
        }

        public static readonly VertexElement[] VertexElements =
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0),
        };
    }

    public struct VertexPositionNormalTexture
    {
        public Vector3 Position;
        public Vector3 Normal;
        public Vector2 TextureCoordinate;

        public const int SizeInBytes = 32;

        public static readonly VertexElement[] VertexElements =
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0),
            new VertexElement(0, 24, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
        };
    }
}
