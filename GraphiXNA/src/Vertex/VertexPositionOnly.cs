/*
 * Vertex layout that holds only a position: three 4-byte floats, which gives the 12-byte stride.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GraphiXNA.Vertex
{
    public struct VertexPositionOnly
    {
        /// <summary>
        /// SIZE = 12
        /// </summary>
        public const int StrideSize = 12;
        /// <summary>
        /// Position (Vector3)
        /// </summary>
        public Vector3 Position;

        public static VertexElement[] VertexElements
        {
            get
            {
                // A new array is built on every access, holding one Vector3 position element at
                // offset 0 in stream 0.
                return new VertexElement[]
				{
                    new VertexElement(0,0,VertexElementFormat.Vector3,VertexElementMethod.Default,VertexElementUsage.Position,0),
				};
            }
        }
    }
}
