/*
 * Builds one TexturedQuad per picture, spacing them evenly on a circle in the XZ plane. Each
 * quad's width runs along the tangent, so it faces outward from the origin. Update accumulates a
 * turn angle. Draw folds a Y rotation by that angle into the view matrix, because TexturedQuad
 * always draws with an identity world matrix.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ElteRia
{
    /// <summary>
    /// The party's photos on quads standing in a ring around the origin, turning slowly.
    /// </summary>
    public class PartyPics
    {
        const float TurnSpeed = 0.3f;

        List<TexturedQuad> quads = new List<TexturedQuad>();
        float angle;

        public PartyPics(GraphicsDevice graphicsDevice, ContentManager content, BasicEffect effect, List<string> pictureAssets, float radius)
        {
            // Quads are 0.8 × radius wide. With radius 300 each is 240 wide, and its height keeps
            // the picture's aspect ratio.
            float halfWidth = radius * 0.4f;

            for (int i = 0; i < pictureAssets.Count; i++)
            {
                Texture2D picture = content.Load<Texture2D>(pictureAssets[i]);
                // Pictures are spaced evenly. Three pictures sit at 0, 120 and 240 degrees.
                float a = MathHelper.Pi * 2 * i / pictureAssets.Count;
                Vector3 center = new Vector3((float)Math.Sin(a), 0, (float)Math.Cos(a)) * radius;
                Vector3 side = new Vector3((float)Math.Cos(a), 0, -(float)Math.Sin(a)) * halfWidth;
                Vector3 up = Vector3.Up * halfWidth * picture.Height / picture.Width;
                quads.Add(new TexturedQuad(graphicsDevice, center - side + up, center + side + up, center - side - up, center + side - up, effect, picture));
            }
        }

        public void Update(GameTime gameTime)
        {
            // Turns at 0.3 radians a second, about 21 seconds per full revolution.
            angle += TurnSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds;
        }

        public void Draw(Matrix view, Matrix projection)
        {
            // The rotation is multiplied before the view, so the whole ring turns about the world
            // Y axis.
            Matrix turned = Matrix.CreateRotationY(angle) * view;
            foreach (TexturedQuad quad in quads)
                quad.Draw(turned, projection);
        }
    }
}
