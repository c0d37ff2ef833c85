// Stand-in for the Microsoft XNA Framework 3.1, not the real one: the graphics enumerations this project names,
// with XNA 3.1's member names.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum PrimitiveType { PointList = 1, LineList = 2, LineStrip = 3, TriangleList = 4, TriangleStrip = 5 }

    public enum BufferUsage { WriteOnly = 8 }

    public enum IndexElementSize { SixteenBits = 0, ThirtyTwoBits = 1 }

    public enum SurfaceFormat { Color = 1 }

    public enum RenderTargetUsage { PreserveContents = 1 }

    public enum CullMode { None = 1, CullCounterClockwiseFace = 3 }

    public enum Blend { Zero = 1, One = 2, SourceAlpha = 5, InverseSourceAlpha = 6 }

    public enum BlendFunction { Add = 1 }

    public enum CompareFunction { Greater = 5, Always = 8 }

    public enum SaveStateMode { None = 0, SaveState = 1 }

    [Flags]
    public enum ClearOptions { Target = 1, DepthBuffer = 2 }

    public enum SpriteBlendMode { None = 0, AlphaBlend = 1, Additive = 2 }

    public enum SpriteSortMode { Deferred = 0 }

    public enum VertexElementFormat { Single = 0, Vector2 = 1, Vector3 = 2, Color = 4 }

    public enum VertexElementMethod { Default = 0 }

    public enum VertexElementUsage { Position = 0, Normal = 3, TextureCoordinate = 5, PointSize = 4, Color = 10 }
}
