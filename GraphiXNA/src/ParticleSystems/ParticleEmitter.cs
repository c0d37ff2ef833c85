/*
 * Particles live in a fixed array whose first count slots hold the living ones. AddParticle
 * appends one with random launch values, and Update only adds elapsed seconds to each Age and
 * swap-removes expired ones. Draw derives each vertex in closed form from the launch values and
 * Age. Draw needs the texture from SetTexture and Camera._ActiveCamera, and it leaves point
 * sprites, blending and alpha testing on and depth writes off for whatever draws next.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GraphiXNA.Cameras;

namespace GraphiXNA.ParticleSystems
{
    /// <summary>
    /// A pool of point sprite particles: AddParticle emits one, Update ages them and retires those past their
    /// duration, Draw draws the living ones from the active camera.
    /// </summary>
    public class ParticleEmitter
    {
        /// <summary>
        /// Holds the launch values fixed at emission plus Age, the seconds since then; Duration is
        /// the lifetime in seconds.
        /// </summary>
        private struct Particle
        {
            public Vector3 Position;
            public Vector3 Velocity;
            public Color Color;
            public float Duration;
            public float Age;
            public float StartSize;
            public float EndSize;
            public float RotateSpeed;
        }

        private struct ParticleVertex
        {
            public Vector3 Position;
            public float Size;
            public Color Color;
            public float Rotation;

            /// <summary>
            /// Offsets follow field order: Position takes 12 bytes at 0, Size sits at 12, the
            /// packed Color at 16 and Rotation at 20, with Rotation travelling as a texture
            /// coordinate.
            /// </summary>
            public static readonly VertexElement[] VertexElements =
            {
                new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
                new VertexElement(0, 12, VertexElementFormat.Single, VertexElementMethod.Default, VertexElementUsage.PointSize, 0),
                new VertexElement(0, 16, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0),
                new VertexElement(0, 20, VertexElementFormat.Single, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
            };
        }

        public TimeSpan Duration = TimeSpan.FromSeconds(1);
        public float DurationRandomness = 0.0f;

        /// <summary>
        /// Horizontal speed is picked in this range and aimed at a random angle in the XZ plane;
        /// vertical speed is picked in its own range and added to Y.
        /// </summary>
        public float MinHorizontalVelocity = 0.0f;
        public float MaxHorizontalVelocity = 0.0f;
        public float MinVerticalVelocity = 0.0f;
        public float MaxVerticalVelocity = 0.0f;

        public Vector3 Gravity = Vector3.Zero;
        /// <summary>
        /// The factor the velocity reaches at the end of a particle's life; 1 keeps it constant.
        /// </summary>
        public float EndVelocity = 1.0f;

        /// <summary>
        /// One random amount blends all four channels, so colors lie on the straight line between
        /// MinColor and MaxColor.
        /// </summary>
        public Color MinColor = Color.White;
        public Color MaxColor = Color.White;

        public float MinRotateSpeed = 0.0f;
        public float MaxRotateSpeed = 0.0f;

        public float MinStartSize = 1.0f;
        public float MaxStartSize = 1.0f;
        public float MinEndSize = 1.0f;
        public float MaxEndSize = 1.0f;

        public Blend SourceBlend = Blend.SourceAlpha;
        public Blend DestinationBlend = Blend.InverseSourceAlpha;

        private GraphicsDevice GraphicsDevice = null;
        /// <summary>
        /// Living particles sit in slots 0 to count - 1 in no fixed order, since removal moves the
        /// last one into the gap.
        /// </summary>
        private Particle[] particles = null;
        private ParticleVertex[] vertices = null;
        private int count = 0;
        private Texture2D texture = null;

        private Effect effect = null;
        private VertexDeclaration declaration = null;
        private EffectParameter parameter_ViewProjection = null;
        private EffectParameter parameter_ViewportScale = null;
        private EffectParameter parameter_Texture = null;

        private static Random random = new Random();

        public ParticleEmitter(GraphicsDevice graphicsDevice, int capacity)
        {
            GraphicsDevice = graphicsDevice;
            particles = new Particle[capacity];
            vertices = new ParticleVertex[capacity];

            // The effect is shared by all emitters on this device, not cloned, so Draw sets every
            // parameter again before each draw.
            effect = ResourceManager.GetParticleEffect(graphicsDevice);
            declaration = new VertexDeclaration(graphicsDevice, ParticleVertex.VertexElements);
            parameter_ViewProjection = effect.Parameters["ViewProjection"];
            parameter_ViewportScale = effect.Parameters["ViewportScale"];
            parameter_Texture = effect.Parameters["Texture"];
        }

        public void SetTexture(Texture2D texture)
        {
            this.texture = texture;
        }

        /// <summary>
        /// Emits a particle at position, moving with velocity plus this emitter's random horizontal and
        /// vertical velocity. A full emitter drops it.
        /// </summary>
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            // A full pool drops the new particle rather than replacing an old one; with capacity 0
            // every call drops.
            if (count == particles.Length)
                return;

            float horizontalVelocity = MathHelper.Lerp(MinHorizontalVelocity, MaxHorizontalVelocity, (float)random.NextDouble());
            double horizontalAngle = random.NextDouble() * MathHelper.Pi * 2;

            velocity.X += horizontalVelocity * (float)Math.Cos(horizontalAngle);
            velocity.Z += horizontalVelocity * (float)Math.Sin(horizontalAngle);
            velocity.Y += MathHelper.Lerp(MinVerticalVelocity, MaxVerticalVelocity, (float)random.NextDouble());

            Particle particle = new Particle();
            particle.Position = position;
            particle.Velocity = velocity;
            particle.Color = Color.Lerp(MinColor, MaxColor, (float)random.NextDouble());
            // Lifetime is Duration / (1 + DurationRandomness * r) with r in [0, 1); with 1 s and
            // randomness 1.0, lifetimes fall in (0.5 s, 1 s].
            particle.Duration = (float)Duration.TotalSeconds / (1 + DurationRandomness * (float)random.NextDouble());
            particle.StartSize = MathHelper.Lerp(MinStartSize, MaxStartSize, (float)random.NextDouble());
            particle.EndSize = MathHelper.Lerp(MinEndSize, MaxEndSize, (float)random.NextDouble());
            particle.RotateSpeed = MathHelper.Lerp(MinRotateSpeed, MaxRotateSpeed, (float)random.NextDouble());
            particles[count++] = particle;
        }

        /// <summary>
        /// Ages the particles and retires those past their duration.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            for (int i = 0; i < count; i++)
            {
                particles[i].Age += elapsed;
                // The last living particle moves into slot i, and i-- makes the loop revisit that
                // slot, so the moved particle, not yet aged this frame, is aged now; if i was the
                // last slot, the loop simply ends.
                if (particles[i].Age >= particles[i].Duration)
                    particles[i--] = particles[--count];
            }
        }

        public void Draw()
        {
            if (count == 0)
                return;

            for (int i = 0; i < count; i++)
            {
                Particle p = particles[i];
                // normalizedAge runs from 0 to 1 over the lifetime. The position below integrates
                // a velocity falling linearly from Velocity to EndVelocity times it, plus Gravity
                // * Age² / 2. For example, with EndVelocity 0, a particle at Age = Duration has
                // moved Velocity * Duration / 2.
                float normalizedAge = p.Age / p.Duration;

                // velocity eases from its start to EndVelocity times it over the particle's life
                vertices[i].Position = p.Position + p.Velocity * p.Age * (1 + (EndVelocity - 1) * normalizedAge / 2) + Gravity * (p.Age * p.Age / 2);
                vertices[i].Size = MathHelper.Lerp(p.StartSize, p.EndSize, normalizedAge);
                vertices[i].Color = p.Color;
                vertices[i].Rotation = p.RotateSpeed * p.Age;
            }

            RenderState s = GraphicsDevice.RenderState;
            s.PointSpriteEnable = true;
            s.PointSizeMax = 256;
            s.AlphaBlendEnable = true;
            s.AlphaBlendOperation = BlendFunction.Add;
            s.SourceBlend = SourceBlend;
            s.DestinationBlend = DestinationBlend;
            // Alpha testing against 0 discards fully transparent texels. Depth testing without
            // depth writes lets solid geometry hide particles while particles never hide each
            // other.
            s.AlphaTestEnable = true;
            s.AlphaFunction = CompareFunction.Greater;
            s.ReferenceAlpha = 0;
            s.DepthBufferEnable = true;
            s.DepthBufferWriteEnable = false;

            Camera camera = Camera._ActiveCamera;
            parameter_ViewProjection.SetValue(camera._ViewProjection);
            // This is M22 of the camera projection times half the viewport height, e.g. 1.0 and
            // 600 pixels give 300.
            parameter_ViewportScale.SetValue(camera._Projection.M22 * GraphicsDevice.Viewport.Height / 2);
            parameter_Texture.SetValue(texture);

            GraphicsDevice.VertexDeclaration = declaration;
            // Parameters are set before Begin so they apply to this draw; only the technique's
            // first pass is drawn.
            effect.Begin();
            EffectPass pass = effect.CurrentTechnique.Passes[0];
            pass.Begin();
            GraphicsDevice.DrawUserPrimitives(PrimitiveType.PointList, vertices, 0, count);
            pass.End();
            effect.End();
        }
    }
}
