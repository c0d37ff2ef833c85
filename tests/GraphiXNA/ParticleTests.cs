/*
 * Checks the particle systems through the headless device's draw trace, where each emitter with
 * live particles shows up as one point-list draw line whose count is its particle count. The fire
 * system draws its flame emitter before its smoke emitter, and emitters age by the GameTime passed
 * to Update. A steam system draws only the emitters it holds, each one once.
 */
using GraphiXNA.Cameras;
using GraphiXNA.ParticleSystems;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Tests.GraphiXNA
{
    public class ParticleTests
    {
        /// <summary>
        /// Prefix of every particle draw line; the asserts append the point count and the render
        /// target.
        /// </summary>
        const string Points = "draw Effects\\Particle/Particles PointList x";

        [Fact]
        public void FireParticlesAreEmittedAgedAndGoneAfterTheirDuration()
        {
            GraphicsDevice device = Xna.CreateDevice();
            new Camera().Activate();
            FireParticleSystem fire = new FireParticleSystem(device);
            for (int i = 0; i < 3; i++)
                fire.Flame.AddParticle(Vector3.Zero, Vector3.Zero);
            fire.Smoke.AddParticle(Vector3.Zero, Vector3.Up);

            Assert.Equal(new[] { Points + "3 -> backbuffer", Points + "1 -> backbuffer" }, Xna.Trace(fire.Draw));

            // After one second every particle is still alive, so both lines keep their counts.
            fire.Flame.Update(Xna.Time(1, 1));
            fire.Smoke.Update(Xna.Time(1, 1));
            Assert.Equal(new[] { Points + "3 -> backbuffer", Points + "1 -> backbuffer" }, Xna.Trace(fire.Draw));

            // By total time 2 the three flame particles have expired while the smoke particle
            // remains, so only the second line is left.
            fire.Flame.Update(Xna.Time(2, 1));
            fire.Smoke.Update(Xna.Time(2, 1));
            Assert.Equal(new[] { Points + "1 -> backbuffer" }, Xna.Trace(fire.Draw));

            fire.Smoke.Update(Xna.Time(5, 3));
            // With the smoke aged to time 5 and smokes turned off, nothing is drawn at all.
            fire.EnableSmokes = false;
            Assert.Empty(Xna.Trace(fire.Draw));
        }

        [Fact]
        public void DrawRestoresTheRenderStatesItChanges()
        {
            GraphicsDevice device = Xna.CreateDevice();
            SteamParticleSystem steam = new SteamParticleSystem(device);
            steam.SteamEmitter.AddParticle(Vector3.Zero, Vector3.Zero);
            // Non-default values are set before drawing so the asserts below can tell restored
            // states from defaults.
            RenderState s = device.RenderState;
            s.SourceBlend = Blend.One;
            s.DestinationBlend = Blend.Zero;
            s.PointSizeMax = 32;

            Assert.Single(Xna.Trace(steam.Draw));

            // Draw leaves point sprites, blending and alpha testing off and depth writes on, and
            // puts back the blend factors and point size set above.
            Assert.False(s.PointSpriteEnable);
            Assert.False(s.AlphaBlendEnable);
            Assert.False(s.AlphaTestEnable);
            Assert.True(s.DepthBufferWriteEnable);
            Assert.Equal(Blend.One, s.SourceBlend);
            Assert.Equal(Blend.Zero, s.DestinationBlend);
            Assert.Equal(32, s.PointSizeMax);
            Assert.Equal(CompareFunction.Always, s.AlphaFunction);
        }

        [Fact]
        public void AnAddedEmitterIsDrawnOnceAndAFullOneDropsParticles()
        {
            GraphicsDevice device = Xna.CreateDevice();
            SteamParticleSystem steam = new SteamParticleSystem(device);
            // Capacity 4: the fifth and sixth AddParticle calls are dropped, so the draw line
            // shows x4.
            ParticleEmitter emitter = new ParticleEmitter(device, 4);
            steam.AddParticleEmitter(emitter);
            // Adding the same emitter twice still yields a single draw line.
            steam.AddParticleEmitter(emitter);
            for (int i = 0; i < 6; i++)
                emitter.AddParticle(Vector3.Zero, Vector3.Zero);

            Assert.Equal(new[] { Points + "4 -> backbuffer" }, Xna.Trace(steam.Draw));

            steam.RemoveParticleEmitter(emitter);
            // The system's own steam emitter holds no particles, so once the added one is removed
            // nothing is drawn.
            Assert.Empty(Xna.Trace(steam.Draw));
        }
    }
}
