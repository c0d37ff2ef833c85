// Stand-in for the Microsoft XNA Framework 3.1, not the real one: the graphics enumerations this project names,
// with XNA 3.1's member names.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum PrimitiveType { PointList = 1, LineList = 2, LineStrip = 3, TriangleList = 4, TriangleStrip = 5, TriangleFan = 6 }

    public enum BufferUsage { None = 0, Points = 64, WriteOnly = 8 }

    public enum IndexElementSize { SixteenBits = 0, ThirtyTwoBits = 1 }

    public enum SurfaceFormat { Color = 1 }

    public enum RenderTargetUsage { DiscardContents = 0, PreserveContents = 1 }

    public enum CullMode { None = 1, CullClockwiseFace = 2, CullCounterClockwiseFace = 3 }

    public enum Blend { Zero = 1, One = 2, SourceAlpha = 5, InverseSourceAlpha = 6 }

    public enum BlendFunction { Add = 1 }

    public enum CompareFunction { Never = 1, Less = 2, LessEqual = 4, Greater = 5, Always = 8 }

    public enum SaveStateMode { None = 0, SaveState = 1 }

    [Flags]
    public enum ClearOptions { Target = 1, DepthBuffer = 2, Stencil = 4 }

    public enum SpriteBlendMode { None = 0, AlphaBlend = 1, Additive = 2 }

    public enum SpriteSortMode { Deferred = 0, Immediate = 1 }

    public enum VertexElementFormat { Single = 0, Vector2 = 1, Vector3 = 2, Vector4 = 3, Color = 4 }

    public enum VertexElementMethod { Default = 0 }

    public enum VertexElementUsage { Position = 0, Normal = 3, TextureCoordinate = 5, PointSize = 4, Color = 10 }
}
