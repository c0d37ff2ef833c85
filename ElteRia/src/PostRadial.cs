/*
 * Radial blur effect whose Amount follows the base class fade, while BlurStart and Center keep
 * their loaded values.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GraphiXNA.Effect2D;

namespace ElteRia
{
    public class PostRadial : Post
    {
        private float amount;
        public float Amount
        {
            set { amount = value; }
            get { return amount; }
        }

        private float blurStart;
        public float BlurStart
        {
            set { blurStart = value; }
            get { return blurStart; }
        }

        private Vector2 center;
        public Vector2 Center
        {
            set { center = value; }
            get { return center; }
        }

        public void CreateEffect()
        {
            // GraphicsDevice must be set first; the Amount set here is replaced by fadeValue on
            // the first Update.
            effect = new RadialBlur(graphicsDevice);
            ((RadialBlur)effect).Amount = amount;
            ((RadialBlur)effect).BlurStart = blurStart;
            ((RadialBlur)effect).Center = center;
        }

        /// <summary>
        /// Defaults are an amount of -0.1, a blur start of 1 and a center at (0.5, 0.5); the
        /// negative amount makes the base fade run below zero.
        /// </summary>
        public PostRadial(): this(-0.1f, 1f, new Vector2(0.5f)) { }

        public PostRadial(float Amount, float BlurStart, Vector2 Center)
        {
            amount = Amount;
            blurStart = BlurStart;
            center = Center;
        }

        public override void Update(GameTime gameTime)
        {
            // The base step runs first, and then fadeValue becomes the blur amount.
            base.Update(gameTime);

            ((RadialBlur)effect).Amount = fadeValue;
        }
    }
}
