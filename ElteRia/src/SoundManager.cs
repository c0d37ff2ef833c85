using Microsoft.Xna.Framework;

namespace ElteRia
{
    /// <summary>
    /// The demo's beat clock: a tempo in, the current beat out. It plays no music.
    /// </summary>
    public class SoundManager
    {
        private float millisecondPerBeat;
        public float MillisecondPerBeat
        {
            get { return millisecondPerBeat; }
        }

        private float beatf;
        /// <summary>
        /// The beat with its fraction.
        /// </summary>
        public float Beatf
        {
            get { return beatf; }
        }

        /// <summary>
        /// The whole beat.
        /// </summary>
        public float Beat
        {
            get { return (float)System.Math.Floor(beatf); }
        }

        public SoundManager(float BeatsPerMinute)
        {
            // 120 BPM gives 500 ms per beat. Zero BPM gives infinity, and every beat then reads 0.
            millisecondPerBeat = 60000.0f / BeatsPerMinute;
        }

        public void Update(GameTime gameTime)
        {
            // Derived from total game time rather than accumulated. At 500 ms per beat, 1250 ms
            // gives Beatf 2.5 and Beat 2.
            beatf = (float)(gameTime.TotalGameTime.TotalMilliseconds / millisecondPerBeat);
        }
    }
}
