/*
 * Sets up and animates a scene of ribbons inside a cloud of coloured particles, with a beat-timed
 * burst that throws the particles outward. The constructor uses a Random with a fixed seed, so the
 * particle cloud and every ribbon's colour, start point, direction and size come out the same on
 * every run. Update steps each ribbon, calls Explode when the beat equals ExplodeBeat, then steps
 * the particles; Draw renders the ribbons and then the particles.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Collections.Generic;

namespace ElteRia
{
    public class SnakesAlive
    {
        List<Ribbon> ribbons;
        ParticleSystem particleSystem;

        //properties
        private float explodeBeat = -1.0f;
        /// <summary>
        /// Defaults to -1, which no beat at or above zero equals, so there is no burst unless this
        /// is set.
        /// </summary>
        public float ExplodeBeat
        {
            set { explodeBeat = value; }
            get { return explodeBeat; }
        }

        /// <summary>
        /// Maps a value in [0,1) linearly onto Min to Max: 0.25 over -2000 to 2000 gives -1000. If
        /// Min is greater than Max, the result falls between Max and Min.
        /// </summary>
        private float NextFloat(double random, float Min, float Max)
        {
            return Min + (float)random * (Max - Min);
        }


        Matrix world = Matrix.Identity;
        public SnakesAlive(GraphicsDevice GraphicsDevice, ContentManager Content, int Snakes)
        {

            Random random = new Random(666);

            //load particle effect
            Effect particleEffect = Content.Load<Effect>(@"Shaders\ParticleSystem\particle");

            //setup particle system
            particleSystem = new ParticleSystem(GraphicsDevice, 1500, particleEffect, Content.Load<Texture2D>(@"Textures\ParticleSystem\particle"));
            particleSystem.ScaleLife = true;
            particleSystem.ScalePosition = true;
            particleSystem.DisableDepth = false;
            particleSystem.ScaleAlpha = false;

            float range = 2000;
            // Each particle gets a point in a ±2000 cube and a colour taken from position / range;
            // XNA clamps negative channels to 0. The point is then shrunk 100 times: (1000, -500,
            // 2000) gives colour (0.5, 0, 1) and position (10, -5, 20).
            for (int i = 0; i < particleSystem.maxParticles; i++)
            {
                Vector3 position = new Vector3(NextFloat(random.NextDouble(), -range, range), NextFloat(random.NextDouble(), -range, range), NextFloat(random.NextDouble(), -range, range));
                Color color = new Color(new Vector4(position / range, 1));
                float size = 0.01f;
                Vector3 velocity = Vector3.Zero;
                position = position / 100.0f;
                particleSystem.AddParticle(color, 15, position, velocity, size);
            }


            ribbons = new List<Ribbon>();
            for (int i = 0; i < Snakes; ++i)
            {

                Color cubeColor = new Color(new Vector4((float)random.NextDouble(), (float)random.NextDouble(), (float)random.NextDouble(), 1));
                
                //calculate headcolor

                Vector4 temp = cubeColor.ToVector4();
                // Doubles each channel, and Color clamps the result at 1: (0.3, 0.7, 0.1) becomes
                // (0.6, 1, 0.2).
                temp = Vector4.Multiply(temp, 2);
                Color headColor = new Color(temp);

                // Each component lies between 0.3 and 0.5 before normalising, so the direction
                // points into one octant, and the coin flip below sends it into the opposite one
                // half the time.
                Vector3 cubeDirection = new Vector3(NextFloat(random.NextDouble(), 0.3f, 0.5f), NextFloat(random.NextDouble(), 0.3f, 0.5f), NextFloat(random.NextDouble(), 0.3f, 0.5f));
                cubeDirection.Normalize();
                if (random.NextDouble() < 0.5)
                    cubeDirection = Vector3.Negate(cubeDirection);

                Vector3 cubePosition = new Vector3(NextFloat(random.NextDouble(), -10, 10), NextFloat(random.NextDouble(), -10, 10), NextFloat(random.NextDouble(), -10, 10));
                // range is reused here as each ribbon's own size, from 40 to 60.
                range = NextFloat(random.NextDouble(), 40, 60);
                Ribbon ribbon = new Ribbon(120, cubeColor, headColor, cubePosition, NextFloat(random.NextDouble(), 60, 25), range * 2, range, 20.0f, new Vector3(6, 6, 6), cubeDirection);


                // Set before Load, which runs next and may depend on them.
                ribbon.GraphicsDevice = GraphicsDevice;
                ribbon.Content = Content;

                ribbon.Load(Content);
                ribbons.Add(ribbon);
            }
        }

        /// <summary>
        /// An unseeded Random makes the burst differ each run. Each particle moves away from the
        /// origin at a whole-number speed from 200 to 299, since the upper bound of Next is
        /// exclusive.
        /// </summary>
        public void Explode()
        {
            Random random = new Random();
            int ExplosionVelocityMin = 200;
            int ExplosionVelocityMax = 300;

            foreach (Particle particle in particleSystem.particles )
            {
                Vector3 normPos = Vector3.Normalize(particle.position);
                particle.velocity = normPos * random.Next(ExplosionVelocityMin, ExplosionVelocityMax);
            }
        }


        public void Update(GameTime gameTime, float beat)
        {
          

            //update the ribbons
            foreach (Ribbon ribbon in ribbons)
            {
                ribbon.Update(ref gameTime);
            }

            // Exact float equality, so Explode runs on every call whose beat is exactly
            // ExplodeBeat and on no other.
            if (beat == explodeBeat)
            {
                Explode();
            }
            particleSystem.Update(ref gameTime);
        }

    

        public void Draw(Matrix view, Matrix projection)
        {

            foreach (Ribbon ribbon in ribbons)
            {
                // Every ribbon shares the identity world matrix; this Draw takes the projection
                // before the view.
                ribbon.Draw(ref world, projection, view);
            }

            particleSystem.Draw(ref view, ref projection);

        }
    }


}
