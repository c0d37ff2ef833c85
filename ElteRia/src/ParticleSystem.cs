/*
 * ParticleEmitter builds up a fractional emission count from elapsed time and feeds fixed-life
 * particles into its own ParticleSystem. ParticleSystem keeps particles in a list capped at
 * maxParticles. Its Update ages and moves particles according to its flags and removes expired
 * ones. Its Draw copies the live particles into a preallocated vertex array and renders them as
 * additively blended point sprites. The emitter's Update both emits and advances the system, so it
 * must run each frame before Draw.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ElteRia
{
    public class Particle
    {
        public Vector3 position;
        public Vector3 velocity;
        public Color color;
        public float life;
        public float startLife;
        public float size;
    }

    /// <summary>
    /// Point sprite particles. ScaleLife ages them (they die when their life runs out), ScalePosition moves them
    /// by their velocity, ScaleAlpha fades them with their life, DisableDepth draws them over everything.
    /// </summary>
    public class ParticleSystem
    {
        /// <summary>
        /// Vertex layout: position at offset 0 (12 bytes), point size at offset 12 (4 bytes),
        /// colour at offset 16. The offsets match the struct's field order.
        /// </summary>
        struct ParticleVertex
        {
            public Vector3 Position;
            public float Size;
            public Color Color;

            public static readonly VertexElement[] VertexElements =
            {
                new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
                new VertexElement(0, 12, VertexElementFormat.Single, VertexElementMethod.Default, VertexElementUsage.PointSize, 0),
                new VertexElement(0, 16, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0),
            };
        }

        /// <summary>
        /// Also fixes the length of the vertex array at construction, so it must not be raised
        /// afterwards: Draw writes one vertex per particle.
        /// </summary>
        public int maxParticles;
        public List<Particle> particles;

        GraphicsDevice graphicsDevice;
        Effect effect;
        Texture2D texture;
        VertexDeclaration vertexDeclaration;
        ParticleVertex[] vertices;

        public bool ScaleLife = false;
        public bool ScalePosition = false;
        public bool DisableDepth = true;
        public bool ScaleAlpha = true;

        public ParticleSystem(GraphicsDevice graphicsDevice, int maxParticles, Effect effect, Texture2D texture)
        {
            this.graphicsDevice = graphicsDevice;
            this.maxParticles = maxParticles;
            this.effect = effect;
            this.texture = texture;
            particles = new List<Particle>(maxParticles);
            vertices = new ParticleVertex[maxParticles];
            vertexDeclaration = new VertexDeclaration(graphicsDevice, ParticleVertex.VertexElements);
        }

        /// <summary>
        /// Adds a particle that lives for life seconds; a full system drops it.
        /// </summary>
        public void AddParticle(Color color, float life, Vector3 position, Vector3 velocity, float size)
        {
            // When the system is full, the new particle is dropped silently rather than replacing
            // an old one.
            if (particles.Count >= maxParticles)
                return;

            Particle particle = new Particle();
            particle.color = color;
            particle.life = life;
            // The starting life is kept so Draw can fade alpha by the fraction of life remaining.
            particle.startLife = life;
            particle.position = position;
            particle.velocity = velocity;
            particle.size = size;
            particles.Add(particle);
        }

        public void Update(ref GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            foreach (Particle particle in particles)
            {
                if (ScaleLife)
                    particle.life -= elapsed;
                if (ScalePosition)
                    particle.position += particle.velocity * elapsed;
            }
            // The predicate also reads ScaleLife. When ageing is off, particles are never removed,
            // even with zero or negative life.
            particles.RemoveAll(p => p.life <= 0 && ScaleLife);
        }

        public void Draw(ref Matrix view, ref Matrix projection)
        {
            if (particles.Count == 0)
                return;

            // Rewrites the first particles.Count vertices every frame. Entries past that count are
            // left stale and never drawn.
            for (int i = 0; i < particles.Count; i++)
            {
                Particle particle = particles[i];
                Vector4 color = particle.color.ToVector4();
                if (ScaleAlpha)
                    color.W *= MathHelper.Clamp(particle.life / particle.startLife, 0, 1);
                vertices[i].Position = particle.position;
                vertices[i].Size = particle.size;
                vertices[i].Color = new Color(color);
            }

            graphicsDevice.RenderState.PointSpriteEnable = true;
            graphicsDevice.RenderState.AlphaBlendEnable = true;
            graphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            // SourceAlpha / One blending is additive. Depth writes are off, so particles never
            // hide one another. The depth test runs only when DisableDepth is false.
            graphicsDevice.RenderState.DestinationBlend = Blend.One;
            graphicsDevice.RenderState.DepthBufferEnable = !DisableDepth;
            graphicsDevice.RenderState.DepthBufferWriteEnable = false;
            graphicsDevice.VertexDeclaration = vertexDeclaration;

            effect.Parameters["View"].SetValue(view);
            effect.Parameters["Projection"].SetValue(projection);
            effect.Parameters["ViewportHeight"].SetValue((float)graphicsDevice.Viewport.Height);
            effect.Parameters["Texture"].SetValue(texture);

            effect.Begin(SaveStateMode.SaveState);
            effect.CurrentTechnique.Passes[0].Begin();
            // Draws particles.Count points from the start of the vertex array.
            graphicsDevice.DrawUserPrimitives(PrimitiveType.PointList, vertices, 0, particles.Count);
            effect.CurrentTechnique.Passes[0].End();
            effect.End();
        }
    }

    /// <summary>
    /// Emits particles of one colour at Position into its own ParticleSystem.
    /// </summary>
    public class ParticleEmitter
    {
        /// <summary>
        /// 60 particles a second living 2 seconds gives a capacity of 120. That is exactly the
        /// steady-state count when ScaleLife ages them out.
        /// </summary>
        const float ParticlesPerSecond = 60;
        const float Life = 2;

        ParticleSystem particleSystem;
        Color color;
        /// <summary>
        /// Carries fractional emissions between frames. At 60 fps each frame adds 1.0. At 144 fps
        /// each adds about 0.42, so one particle comes out every two or three frames.
        /// </summary>
        float toEmit;
        Random random = new Random();

        Vector3 position;
        public Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

        public bool ScaleLife
        {
            get { return particleSystem.ScaleLife; }
            set { particleSystem.ScaleLife = value; }
        }

        public bool ScalePosition
        {
            get { return particleSystem.ScalePosition; }
            set { particleSystem.ScalePosition = value; }
        }

        public ParticleEmitter(GraphicsDevice graphicsDevice, Vector3 position, Effect effect, Texture2D texture, Color color)
        {
            this.position = position;
            this.color = color;
            particleSystem = new ParticleSystem(graphicsDevice, (int)(ParticlesPerSecond * Life), effect, texture);
        }

        public void Update(GameTime gameTime)
        {
            toEmit += ParticlesPerSecond * (float)gameTime.ElapsedGameTime.TotalSeconds;
            for (; toEmit >= 1; toEmit--)
            {
                // Each velocity component is drawn uniformly from [-50, 50).
                Vector3 velocity = new Vector3((float)random.NextDouble() - 0.5f, (float)random.NextDouble() - 0.5f, (float)random.NextDouble() - 0.5f) * 100;
                particleSystem.AddParticle(color, Life, position, velocity, 20);
            }
            // Runs after emitting, so particles born this frame are already aged and moved by this
            // frame's elapsed time.
            particleSystem.Update(ref gameTime);
        }

        public void Draw(Matrix view, Matrix projection)
        {
            particleSystem.Draw(ref view, ref projection);
        }
    }
}
