/*
 * Heat haze effect whose vertical bias follows the base class fade, with an optional mask texture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using GraphiXNA.Effect2D;

namespace ElteRia
{
    public class PostHeatHaze : Post
    {
        private float biasY;
        public float BiasY
        {
            set { biasY = value; }
            get { return biasY; }
        }

        private string textureAsset;
        public string TextureAsset
        {
            set { textureAsset = value; }
            get { return textureAsset; }
        }

        /// <summary>
        /// Defaults are a bias of 0.1 and an empty asset name, which skips the mask.
        /// </summary>
        public PostHeatHaze() : this(0.1f, "") { }

        public PostHeatHaze(float BiasY) : this(BiasY, "") { }

        public PostHeatHaze(float BiasY, string TextureAsset)
        {
            biasY = BiasY;
            textureAsset = TextureAsset;
        }

        public void CreateEffect(ContentManager Content)
        {
            effect = new HeatHaze(graphicsDevice);
            ((HeatHaze)effect).BiasY = biasY;
            // A mask is loaded only for a non-empty asset name.
            if (TextureAsset != "")
                ((HeatHaze)effect).HeatMask = Content.Load<Texture2D>(textureAsset);
        }

        public override void Update(GameTime gameTime)
        {
            // The base Update must run first so fadeValue is current before it overwrites BiasY;
            // the effect then advances with the same game time.
            base.Update(gameTime);
            ((HeatHaze)effect).BiasY = fadeValue;
            effect.Update(gameTime);
        }
    }
}
