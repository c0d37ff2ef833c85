using Microsoft.Xna.Framework;

namespace GraphiXNA.MathHelpers
{
    /// <summary>
    /// An orientation, set from yaw, pitch and roll angles in radians.
    /// </summary>
    public class Rotation
    {
        internal Quaternion _Quaternion;

        public Rotation(float yaw, float pitch, float roll)
        {
            Set(yaw, pitch, roll);
        }

        /// <summary>
        /// Angles are in radians. Set replaces the whole orientation rather than adding to it.
        /// </summary>
        public void Set(float yaw, float pitch, float roll)
        {
            _Quaternion = Quaternion.CreateFromYawPitchRoll(yaw, pitch, roll);
        }
    }
}
