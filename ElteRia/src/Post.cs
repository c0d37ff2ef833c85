/*
 * Fades one scalar effect parameter between zero and a target range over a window measured in
 * beats. Load turns beat counts into seconds using the tempo, then precomputes per-second rates
 * and the moment the fade-out starts. Update reads only those precomputed fields, so Load must run
 * before the first Update. Subclasses call the base Update and then copy fadeValue into their own
 * effect.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using GraphiXNA.Effect2D;

namespace ElteRia
{
    public class Post
    {
        protected float startBeat;
        public float StartBeat
        {
            set { startBeat = value; }
            get { return startBeat; }
        }

        protected float endBeat;
        public float EndBeat
        {
            set { endBeat = value; }
            get { return endBeat; }
        }

        protected Effect2D effect;
        [ContentSerializerIgnore]
        public Effect2D Effect
        {
            set { effect = value; }
            get { return effect; }
        }

        protected float fadeInBeats;
        public float FadeInBeats
        {
            set { fadeInBeats = value; }
            get { return fadeInBeats; }
        }

        protected float fadeOutBeats;
        public float FadeOutBeats
        {
            set { fadeOutBeats = value; }
            get { return fadeOutBeats; }
        }

        protected float fadeInIncrement;
        protected float fadeOutDecrement;
        protected float fadeOutBegin;

        protected GraphicsDevice graphicsDevice;
        [ContentSerializerIgnore]
        public GraphicsDevice GraphicsDevice
        {
            set { graphicsDevice = value; }
            get { return graphicsDevice; }
        }

        protected float fadeValue;
        protected float range;
        protected double startTime = -1;

        public Post() {
            startBeat = 0;
            endBeat = 0;
        }

        /// <summary>
        /// Range is the value the fade reaches, and it may be negative. Example: 500 ms per beat,
        /// Range 40, FadeInBeats 2, FadeOutBeats 4 and beats 0 to 16 give an increment of 40 per
        /// second, a decrement of 20 per second and fadeOutBegin at 6 seconds.
        /// </summary>
        public void Load(float MillisecondPerBeat, float Range)
        {
            range = Range;
            float secondsPerBeat = MillisecondPerBeat / 1000;

            float fadeInTime = fadeInBeats * secondsPerBeat;
            fadeInIncrement = Range / fadeInTime;

            float fadeOutTime = fadeOutBeats * secondsPerBeat;
            fadeOutDecrement = Range / fadeOutTime;

            float duration = (endBeat - startBeat) * secondsPerBeat;
            fadeOutBegin = duration - fadeOutTime;
        }

        public virtual void Update(GameTime gameTime)
        {
            // The first call records the clock, so effect time counts from the first Update, not
            // from StartBeat.
            if (startTime == -1)
                startTime = gameTime.TotalGameTime.TotalSeconds;

            double effectTime = gameTime.TotalGameTime.TotalSeconds - startTime;

            if (effectTime <= fadeOutBegin)
            {
                // With no fade-in, the value jumps straight to range.
                if (fadeInBeats == 0) fadeValue = range;

                // A negative range gives a negative increment, so the value moves down toward
                // range and Max clamps it instead of Min.
                if (fadeInIncrement >= 0)
                    fadeValue = Math.Min(range, fadeValue + (fadeInIncrement * (float)gameTime.ElapsedGameTime.TotalSeconds));
                else
                    fadeValue = Math.Max(range, fadeValue + (fadeInIncrement * (float)gameTime.ElapsedGameTime.TotalSeconds));
                    
            }
            else
            {
                if (fadeInIncrement >= 0)
                    fadeValue = Math.Max(0, fadeValue - (fadeOutDecrement * (float)gameTime.ElapsedGameTime.TotalSeconds));
                else
                    fadeValue = Math.Min(0, fadeValue - (fadeOutDecrement * (float)gameTime.ElapsedGameTime.TotalSeconds));

            }
        }
    }
}
