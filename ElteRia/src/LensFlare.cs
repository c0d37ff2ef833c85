using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ElteRia
{
    /// <summary>
    /// A glow where the (infinitely far) light falls on the screen, and flares along the line from it through the
    /// centre of the screen. Occlusion is computed from where the light falls, not queried from drawn pixels.
    /// </summary>
    public class LensFlare
    {
        /// <summary>
        /// Fractions along the vector from the light to the screen centre: 0 is at the light, 1 at
        /// the centre, and values beyond 1 pass it. Each entry pairs by index with flareAssets, and
        /// both arrays must be the same length.
        /// </summary>
        static readonly float[] flarePositions = { -0.5f, 0.3f, 1.2f, 1.5f };
        static readonly string[] flareAssets = { "flare1", "flare2", "flare3", "flare2" };

        Game game;
        SpriteBatch spriteBatch;
        Texture2D glowSprite;
        Texture2D[] flareSprites;

        public Vector3 LightDirection = Vector3.Normalize(new Vector3(0.3f, -0.1f, 1));

        Vector2 lightPosition;
        float occlusionAlpha;

        Matrix view;
        public Matrix View
        {
            set { view = value; }
        }

        Matrix projection;
        public Matrix Projection
        {
            set { projection = value; }
        }

        public LensFlare(Game game)
        {
            this.game = game;
        }

        public void LoadContent()
        {
            spriteBatch = new SpriteBatch(game.GraphicsDevice);
            glowSprite = game.Content.Load<Texture2D>(@"Textures\LensFlare\glow");
            flareSprites = new Texture2D[flareAssets.Length];
            for (int i = 0; i < flareAssets.Length; i++)
                flareSprites[i] = game.Content.Load<Texture2D>(@"Textures\LensFlare\" + flareAssets[i]);
        }

        /// <summary>
        /// Finds where the light falls on the screen: it shows when it is in front of the camera and on screen.
        /// </summary>
        public void CalculateOcclusion()
        {
            // Dropping the translation puts the light at infinite distance, so only the camera's
            // rotation moves it.
            Matrix infiniteView = view;
            infiniteView.Translation = Vector3.Zero;
            Vector4 clip = Vector4.Transform(new Vector4(-LightDirection, 1), infiniteView * projection);
            Viewport viewport = game.GraphicsDevice.Viewport;

            occlusionAlpha = 0;
            // A W of 0 or less is behind the camera, and the projection would divide by it or
            // mirror the point.
            if (clip.W <= 0)
                return;
            // Clip space to pixels, with Y flipped. On 800×600, NDC (0,0) maps to (400,300) and
            // NDC (1,1) to (800,0).
            lightPosition = new Vector2((clip.X / clip.W + 1) / 2 * viewport.Width, (1 - clip.Y / clip.W) / 2 * viewport.Height);
            // Occlusion is all or nothing: 1 when on screen, otherwise 0.
            if (lightPosition.X >= 0 && lightPosition.X <= viewport.Width && lightPosition.Y >= 0 && lightPosition.Y <= viewport.Height)
                occlusionAlpha = 1;
        }

        /// <summary>
        /// Draws only when the last CalculateOcclusion found the light on screen. View and
        /// Projection must be set before that call.
        /// </summary>
        public void Draw(GameTime gameTime)
        {
            if (occlusionAlpha <= 0)
                return;

            Viewport viewport = game.GraphicsDevice.Viewport;
            // Points from the light towards the screen centre, and each flare is placed along it.
            Vector2 flareVector = new Vector2(viewport.Width / 2, viewport.Height / 2) - lightPosition;
            Color color = new Color(255, 255, 255, (byte)(occlusionAlpha * 255));

            // Additive blending only brightens, so flare sprites need no alpha sorting.
            spriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            spriteBatch.Draw(glowSprite, lightPosition - new Vector2(glowSprite.Width, glowSprite.Height) / 2, color);
            for (int i = 0; i < flareSprites.Length; i++)
            {
                Vector2 position = lightPosition + flareVector * flarePositions[i];
                spriteBatch.Draw(flareSprites[i], position - new Vector2(flareSprites[i].Width, flareSprites[i].Height) / 2, color);
            }
            spriteBatch.End();
        }
    }
}
