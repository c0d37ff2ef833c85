/*
 * Provides a ready-made steam effect: a single emitter, configured in the constructor with faint
 * white particles that grow under positive-Y gravity, which is drawn through the InternalDraw hook
 * rather than the shared emitter list.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GraphiXNA.ParticleSystems
{
    public class SteamParticleSystem : ParticleSystem
    {
        /// <summary>
        /// The emitter is exposed for callers to adjust; the constructor never adds it to the
        /// emitter list, so also passing it to AddParticleEmitter would make Draw render it twice
        /// per call.
        /// </summary>
        public ParticleEmitter SteamEmitter { get { return steamEmitter; } }

        ParticleEmitter steamEmitter = null;

        public SteamParticleSystem(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
            this.steamEmitter = new ParticleEmitter(graphicsDevice, 1024);
        
            steamEmitter.SetTexture(ResourceManager.GetCoronaTexture(GraphicsDevice));
            steamEmitter.Duration = TimeSpan.FromSeconds(0.5);
            steamEmitter.DurationRandomness = 1;
            steamEmitter.MinHorizontalVelocity = -2;
            steamEmitter.MaxHorizontalVelocity = 2;
            steamEmitter.MinVerticalVelocity = -2;
            steamEmitter.MaxVerticalVelocity = 2;
            // An alpha of 20 to 40 out of 255 keeps each particle mostly transparent, and sizes
            // start at 0 and end between 1 and 4.
            steamEmitter.MinColor = new Color(255, 255, 255, 20);
            steamEmitter.MaxColor = new Color(255, 255, 255, 40);
            steamEmitter.MinStartSize = 0;
            steamEmitter.MaxStartSize = 0;
            steamEmitter.MinEndSize = 1;
            steamEmitter.MaxEndSize = 4;
            steamEmitter.Gravity = new Vector3(0, 10, 0);
            steamEmitter.SourceBlend = Blend.SourceAlpha;
            steamEmitter.DestinationBlend = Blend.InverseSourceAlpha;
        }

        internal override void InternalDraw()
        {
            steamEmitter.Draw();
        }
    }
}
