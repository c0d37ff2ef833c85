/*
 * Holds a beat-timed fade window and computes its rates in the constructor, using a fixed range of
 * 255. It measures the window from a scene start beat, so FadeOutBegin counts seconds from that
 * scene start rather than from StartBeat.
 */
using Microsoft.Xna.Framework.Content;

namespace ElteRia
{
    public class Timing
    {
        float startBeat;
        public float StartBeat
        {
            set { startBeat = value; }
            get { return startBeat; }
        }

        float endBeat;
        public float EndBeat
        {
            set { endBeat = value; }
            get { return endBeat; }
        }

        float fadeInBeats;
        public float FadeInBeats
        {
            set { fadeInBeats = value; }
            get { return fadeInBeats; }
        }

        float fadeOutBeats;
        public float FadeOutBeats
        {
            set { fadeOutBeats = value; }
            get { return fadeOutBeats; }
        }

        float fadeInIncrement;
        public float FadeInIncrement
        {
            set { fadeInIncrement = value; }
            get { return fadeInIncrement; }
        }

        float fadeOutDecrement;
        public float FadeOutDecrement
        {
            set { fadeOutDecrement = value; }
            get { return fadeOutDecrement; }
        }

        float fadeOutBegin;
        public float FadeOutBegin
        {
            set { fadeOutBegin = value; }
            get { return fadeOutBegin; }
        }

        /// <summary>
        /// With a tempo of zero, fade times are zero, both rates become positive infinity and
        /// FadeOutBegin is zero.
        /// </summary>
        public Timing() : this(0, 0, 0, 0, 0, 0) { }

        /// <summary>
        /// The scene start, both fades and the tempo are all zero.
        /// </summary>
        public Timing(float StartBeat, float EndBeat) : this(0, StartBeat, EndBeat, 0, 0, 0) { }

        public Timing(float SceneStartBeat, float StartBeat, float EndBeat, float FadeInBeats, float FadeOutBeats, 
            float MillisecondPerBeat)
        {
            startBeat = StartBeat;
            endBeat = EndBeat;
            fadeInBeats = FadeInBeats;
            fadeOutBeats = FadeOutBeats;

            float secondsPerBeat = MillisecondPerBeat / 1000;
            float fadeInTime = fadeInBeats * secondsPerBeat;
            fadeInIncrement = 255 / fadeInTime;
            float fadeOutTime = fadeOutBeats * secondsPerBeat;
            fadeOutDecrement = 255 / fadeOutTime;
            // Example: scene start 8, end 24, 500 ms per beat and 2 fade-out beats give a duration
            // of 8 s minus 1 s, so the fade-out begins at 7 s.
            float duration = (endBeat - SceneStartBeat) * secondsPerBeat;
            fadeOutBegin = duration - fadeOutTime;
        }
    }

}
