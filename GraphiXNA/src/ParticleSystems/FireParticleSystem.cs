/*
 * Builds a fire effect from two particle emitters on the system's device. The flame emitter is
 * created with 2400 and the smoke emitter with 300. The constructor creates both and applies fixed
 * settings to each, and callers can tune them further through the Flame and Smoke properties.
 * InternalDraw draws flames first and then smoke, each only when its enable flag is set.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GraphiXNA.ParticleSystems
{
    public class FireParticleSystem : ParticleSystem
    {
        private ParticleEmitter FlameEmitter = null;
        private ParticleEmitter SmokeEmitter = null;

        private bool _EnableFlames = true;
        private bool _EnableSmokes = true;

        public FireParticleSystem(GraphicsDevice graphicsDevice) : base(graphicsDevice)
        {
            FlameEmitter = new ParticleEmitter(GraphicsDevice, 2400);
            SmokeEmitter = new ParticleEmitter(GraphicsDevice, 300);

            SetupFlame();
            SetupSmoke();
        }

        private void SetupFlame()
        {
            FlameEmitter.SetTexture(ResourceManager.GetFlameTexture(GraphicsDevice));

            FlameEmitter.Duration = TimeSpan.FromSeconds(2);
            FlameEmitter.DurationRandomness = 1.0f;

            FlameEmitter.MinHorizontalVelocity = 0.0f;
            FlameEmitter.MaxHorizontalVelocity = 1.5f;

            FlameEmitter.MinVerticalVelocity = -1.0f;
            FlameEmitter.MaxVerticalVelocity = 1.0f;

            // Alpha between 40 and 120 keeps each flame particle faint, so overlapping particles
            // build brightness under the additive blend set below.
            FlameEmitter.MinColor = new Color(255, 255, 255, 40);
            FlameEmitter.MaxColor = new Color(255, 255, 255, 120);

            FlameEmitter.MinStartSize = 0.5f;
            FlameEmitter.MaxStartSize = 1.0f;

            FlameEmitter.MinEndSize = 1.0f;
            FlameEmitter.MaxEndSize = 4.0f;

            // Gravity points up the Y axis, so flames drift upward; smoke's upward pull is
            // stronger, 10.75 against 1.5.
            FlameEmitter.Gravity = new Vector3(0, 1.5f, 0);
            
            FlameEmitter.SourceBlend = Blend.SourceAlpha;
            // SourceAlpha with a destination factor of One is additive blending, so each flame
            // adds its color to what lies behind it and dense areas brighten.
            FlameEmitter.DestinationBlend = Blend.One;
        }

        private void SetupSmoke()
        {
            // Smoke sets no colors or blend factors here, so it keeps whatever defaults the
            // emitter has.
            SmokeEmitter.SetTexture(ResourceManager.GetSmokeTexture(GraphicsDevice));

            SmokeEmitter.Duration = TimeSpan.FromSeconds(5);

            SmokeEmitter.MinHorizontalVelocity = 0.0f;
            SmokeEmitter.MaxHorizontalVelocity = 1.5f;

            SmokeEmitter.MinVerticalVelocity = -1.0f;
            SmokeEmitter.MaxVerticalVelocity = 1.0f;

            SmokeEmitter.Gravity = new Vector3(0, 10.75f, 0);
            SmokeEmitter.EndVelocity = 0.075f;

            SmokeEmitter.MinRotateSpeed = -1;
            SmokeEmitter.MaxRotateSpeed = 1;

            SmokeEmitter.MinStartSize = 0.5f;
            SmokeEmitter.MaxStartSize = 1.0f;

            // Smoke grows from at most 1 to between 5 and 20, far more than the flames' final size
            // of 1 to 4.
            SmokeEmitter.MinEndSize = 5f;
            SmokeEmitter.MaxEndSize = 20f;
        }

        internal override void InternalDraw()
        {
            // Flames are drawn first, so smoke drawn afterward layers over them.
            if (_EnableFlames)
                FlameEmitter.Draw();

            if (_EnableSmokes)
                SmokeEmitter.Draw();
        }

        public ParticleEmitter Flame
        {
            get { return FlameEmitter; }
        }

        public ParticleEmitter Smoke
        {
            get { return SmokeEmitter; }
        }

        /// <summary>
        /// Turning this off only skips drawing; the emitter and its settings stay unchanged.
        /// </summary>
        public bool EnableFlames
        {
            get { return _EnableFlames; }
            set { _EnableFlames = value; }
        }

        public bool EnableSmokes
        {
            get { return _EnableSmokes; }
            set { _EnableSmokes = value; }
        }
    }
}
