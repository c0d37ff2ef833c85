/*
 * Holds the settings of one light as public fields; only the constructor does any work,
 * normalizing the direction it is given.
 */
using Microsoft.Xna.Framework;

namespace GraphiXNA.Graphics
{
    /// <summary>
    /// A directional, point or spot light.
    /// </summary>
    public class Light
    {
        public enum LightType { Directional, Point, Spot }

        public LightType LightT = LightType.Directional;
        public Vector3 Direction;
        public Vector3 Position = Vector3.Zero;
        public float Range = 100.0f;
        public float SpotInnerCone = MathHelper.PiOver4 / 2;
        public float SpotOuterCone = MathHelper.PiOver4;

        public Light(Vector3 direction)
        {
            // Only this constructor normalizes; a vector stored in Direction later is kept as
            // given.
            Direction = Vector3.Normalize(direction);
        }
    }
}
