/*
 * Builds and draws a lattice scene: blue point particles at each node of a cube-shaped grid, white
 * lines through each row of nodes along all three axes, and a list of greeting cards, each a
 * textured quad with two coloured particle emitters moving around it. The constructor builds the
 * lattice once. Update steps the grid particles and every card, then sorts the cards through
 * GreetingsCardComparer by their depth along the camera's look direction. Draw renders the lines,
 * then each card's particles, then each card's quad, then the grid particles.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
#endregion

namespace ElteRia
{
    /// <summary>
    /// Sorts cards in descending order of dot(Position, CameraLook), so cards farther along the
    /// look direction come first.
    /// </summary>
    public class GreetingsCardComparer : IComparer<GreetingsCard>
    {

        /// <summary>
        /// Left at zero, every dot product is 0 and every card compares equal.
        /// </summary>
        public Vector3 CameraLook = Vector3.Zero;

        public int Compare(GreetingsCard card1, GreetingsCard card2)
        {
            // Depth is measured from the world origin, not from the camera: with look (0,0,-1),
            // cards at Z -500 and -100 give 500 and 100, so the card at -500 sorts first.
            float card1Dist = Vector3.Dot(card1.Position, CameraLook);
            float card2Dist = Vector3.Dot(card2.Position, CameraLook);

            if (card1Dist == card2Dist)
            {
                return 0;
            } 
            else if (card1Dist > card2Dist)
            {
                return -1;
            } 
            else
            {
                return 1;
            }
        }
    }

    public class GreetingsCard
    {
        public Vector3 Position
        {
            get
            {
                
                // Equals (TopLeft + TopRight) / 2, the middle of the top edge: (0,100,0) and
                // (200,100,0) give (100,100,0).
                return texturedQuad.TopLeft - (texturedQuad.TopLeft - texturedQuad.TopRight) / 2.0f;
            }
        }

        TexturedQuad texturedQuad;
        ParticleEmitter particleEmitter1, particleEmitter2;
        Vector3 particlePosition1, particlePosition2;

        public GreetingsCard(GraphicsDevice graphicsDevice, Vector3 topLeft, Vector3 topRight, Vector3 bottomLeft, Vector3 bottomRight, BasicEffect quadEffect, Texture2D quadTexture, Effect particleEffect, Texture2D particleTexture)
        {

            texturedQuad = new TexturedQuad(graphicsDevice, topLeft, topRight, bottomLeft, bottomRight, quadEffect, quadTexture);


            // Middle of the top edge, moved halfway down the left edge's height, then shifted by
            // (-250, 0, -250).
            particlePosition1 = ((topLeft + topRight) / 2.0f) + new Vector3(0,((bottomLeft.Y - topLeft.Y) /2.0f),0);
            particlePosition1 = Vector3.Transform(particlePosition1, Matrix.CreateTranslation(new Vector3(-250,0,-250)));

            particlePosition2 = ((topLeft + topRight) / 2.0f) + new Vector3(0, ((bottomLeft.Y - topLeft.Y) / 2.0f), 0);
            // Builds on the shifted first position, so the second point lands at the centre plus
            // (250, 0, 250).
            particlePosition2 = Vector3.Transform(particlePosition1, Matrix.CreateTranslation(new Vector3(500, 0, 500)));

            particleEmitter1 = new ParticleEmitter(graphicsDevice, particlePosition1, particleEffect, particleTexture,Color.Blue);
            particleEmitter1.ScaleLife = true;
            particleEmitter1.ScalePosition = true;


            // Starts at the first position; the first Update moves it to particlePosition2.
            particleEmitter2 = new ParticleEmitter(graphicsDevice, particlePosition1, particleEffect, particleTexture,Color.Red);
            particleEmitter2.ScaleLife = true;
            particleEmitter2.ScalePosition = true;

            
        }

        /// <summary>
        /// Moves the points by velocities taken from sine and cosine of total time, so they follow
        /// smooth repeating paths. At t = π/2 and 1/60 s, the first point's X grows by about 8.3
        /// units. The second point gets the same steps negated.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            double total = gameTime.TotalGameTime.TotalSeconds;

            particlePosition1.X += (float)Math.Sin(total) * 500 * elapsedTime;
            particlePosition1.Y += (float)Math.Cos(total) * 300 * elapsedTime;
            particlePosition1.Z += (float)Math.Sin(total) * 75 * elapsedTime + (float)Math.Sin(total/2) * 75 * elapsedTime;
            particleEmitter1.Position = particlePosition1;

            particlePosition2.X -= (float)Math.Sin(total) * 500 * elapsedTime;
            particlePosition2.Y -= (float)Math.Cos(total) * 300 * elapsedTime;
            particlePosition2.Z -= (float)Math.Sin(total) * 75 * elapsedTime + (float)Math.Sin(total / 2) * 75 * elapsedTime;
            particleEmitter2.Position = particlePosition2;
            
            particleEmitter1.Update(gameTime);
            particleEmitter2.Update(gameTime);
            
        }

        public void DrawCard(Matrix view, Matrix projection)
        {
            texturedQuad.Draw(view,projection);
        }

        public void DrawParticles(Matrix view, Matrix projection)
        {
            particleEmitter1.Draw(view, projection);
            particleEmitter2.Draw(view, projection);
        }
    }

    public class GreetingsGrid
    {

        LineManager lineManager;
        /// <summary>
        /// With Size 2000 and Increment 500 there are 9 nodes per axis, which gives 729 particles
        /// and 243 lines. Changing either value after construction has no effect on the lattice.
        /// </summary>
        public int Size;
        public int Increment;
        ParticleSystem gridParticleSystem;
        public List<GreetingsCard> greetingCards;
        GraphicsDevice graphicsDevice;
        ContentManager content;
        GreetingsCardComparer comparer;


        public GreetingsGrid(GraphicsDevice graphicsDevice, ContentManager content, Texture2D particleTexture)
        {
            this.graphicsDevice = graphicsDevice;
            this.content = content;

            //setup our effects
            Effect particleEffect = content.Load<Effect>(@"Shaders\ParticleSystem\particle");
            


            lineManager = new LineManager(graphicsDevice, content);
            // The lines are added once, so they must be kept across frames instead of being
            // cleared after each render.
            lineManager.ClearLinesAfterRender = false;

            // A capacity of 5000 leaves room for the 729 lattice particles.
            gridParticleSystem = new ParticleSystem(graphicsDevice, 5000, particleEffect, particleTexture);

            greetingCards = new List<GreetingsCard>();

            Size = 2000;
            Increment = 500;

            comparer = new GreetingsCardComparer();



            for (int x = -Size; x <= Size; x += Increment)
            {
                for (int y = -Size; y <= Size; y += Increment)
                {
                    for (int z = -Size; z <= Size; z += Increment)
                    {
                        Color particleColor = Color.Blue;

                        gridParticleSystem.AddParticle(particleColor, 6f, new Vector3(x, y, z), Vector3.Zero, 0f);
                    }
                }
            }


            for (int x = -Size; x <= Size; x += Increment)
            {
                for (int z = -Size; z <= Size; z += Increment)
                {
                    lineManager.AddLines(new Vector3(x, -Size, z), new Vector3(x, Size, z), Color.White);
                }
            }

            for (int y = -Size; y <= Size; y += Increment)
            {
                for (int z = -Size; z <= Size; z += Increment)
                {
                    lineManager.AddLines(new Vector3(-Size, y, z), new Vector3(Size, y, z), Color.White);
                }
            }

            for (int x = -Size; x <= Size; x += Increment)
            {
                for (int y = -Size; y <= Size; y += Increment)
                {
                    lineManager.AddLines(new Vector3(x, y,-Size), new Vector3(x, y, Size), Color.White);
                }
            }

            

        }

        

        /// <summary>
        /// Sorts every frame because the look direction changes; List.Sort is not stable, so cards
        /// at equal depth may swap places.
        /// </summary>
        public void Update(Vector3 cameraLook, GameTime gameTime)
        {
            gridParticleSystem.Update(ref gameTime);

            foreach (GreetingsCard card in greetingCards)
            {
                card.Update(gameTime);
            }

            comparer.CameraLook = cameraLook;

            greetingCards.Sort(comparer);
        }

        public void Draw(Matrix view, Matrix projection)
        {
            //draw grid
            lineManager.Render(view, projection);


             foreach (GreetingsCard card in greetingCards)
            {
                card.DrawParticles(view, projection);
            }


             foreach (GreetingsCard card in greetingCards)
             {
                 card.DrawCard(view, projection);
             }

            //draw our particle system

            gridParticleSystem.Draw(ref view, ref projection);
            

        }

    }
}
