/*
 * Measures the rendered frame rate. The constructor applies the vertical sync and fixed time step
 * settings to the game's graphics device manager, and Draw counts frames against real elapsed
 * time.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace ElteRia
{
    public class FPS : DrawableGameComponent
    {
        /// <summary>
        /// Holds the last computed rate. It stays 0 until the first interval has passed.
        /// </summary>
        private float fps;
        float updateInterval = 1.0f;
        float timeSinceLastUpdate = 0.0f;
        float framecount = 0;

        public float FrameRate
        {
            get { return fps; }
        }

        /// <summary>
        /// By default vertical sync and the fixed time step are both turned on, and the game's
        /// current target frame time is kept.
        /// </summary>
        public FPS(Game game) : this(game, true, true, game.TargetElapsedTime) { }

        public FPS(Game game, bool synchWithVerticalRetrace, bool isFixedTimeStep, TimeSpan targetElapsedTime) :
                base(game)
        {
            GraphicsDeviceManager graphics =
               (GraphicsDeviceManager)game.Services.GetService(typeof(IGraphicsDeviceManager));

            graphics.SynchronizeWithVerticalRetrace = synchWithVerticalRetrace;
            game.IsFixedTimeStep = isFixedTimeStep;
            game.TargetElapsedTime = targetElapsedTime;
            graphics.ApplyChanges();
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // Real time is used rather than game time, so time-step catch-up does not skew the
            // count.
            float elapsed = (float)gameTime.ElapsedRealTime.TotalSeconds;

            framecount++;
            timeSinceLastUpdate += elapsed;
            if (timeSinceLastUpdate > updateInterval)
            {
                fps = framecount/timeSinceLastUpdate;

                framecount = 0;
                // Subtracting the interval, rather than zeroing it, carries the overshoot into the
                // next window. For example, 61 frames in 1.02 s gives about 59.8 fps, and 0.02 s
                // is carried over.
                timeSinceLastUpdate -= updateInterval;
            }
        }
    }
}
