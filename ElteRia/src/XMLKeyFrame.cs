using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace ElteRia
{
    public enum PathState { Play, Pause, Rewind }

    public enum InterpolationType { Line, Cubic }

    public enum MegaParticleDrawMode { composite }

    /// <summary>
    /// A camera placement on a path.
    /// </summary>
    public class XMLKeyFrame
    {
        public Vector3 Position;
        public Vector3 Look;
        public Vector3 Up;
        public Vector3 Right;
    }

    /// <summary>
    /// The key frames a camera path passes through between two beats (XML content).
    /// </summary>
    public class XMLKeyFrameSequence
    {
        public float StartBeat;
        public float EndBeat;
        /// <summary>
        /// A new sequence starts with an empty list, never null.
        /// </summary>
        public List<XMLKeyFrame> XMLKeyFrameList = new List<XMLKeyFrame>();
    }
}
