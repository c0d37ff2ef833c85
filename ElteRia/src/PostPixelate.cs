/*
 * Pixelation effect whose pixel count follows the base class fade, while edge color and width keep
 * their loaded values.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GraphiXNA.Effect2D;

namespace ElteRia
{
    public class PostPixelate : Post
    {
        private Vector3 edgeColor;
        public Vector3 EdgeColor
        {
            set { edgeColor = value; }
            get { return edgeColor; }
        }

        private float edgeWidth;
        public float EdgeWidth
        {
            set { edgeWidth = value; }
            get { return edgeWidth; }
        }

        private float numberOfPixels;
        public float NumberOfPixels
        {
            set { numberOfPixels = value; }
            get { return numberOfPixels; }
        }

        /// <summary>
        /// GraphicsDevice must be set first; the three settings are copied into a new Pixelate.
        /// </summary>
        public void CreateEffect()
        {
            effect = new Pixelate(graphicsDevice);
            ((Pixelate)effect).NumberOfPixels = numberOfPixels;
            ((Pixelate)effect).EdgeWidth = edgeWidth;
            ((Pixelate)effect).EdgeColor = edgeColor;
        }

        /// <summary>
        /// Defaults are a zero edge color, zero edge width and 40 pixels.
        /// </summary>
        public PostPixelate() : this(new Vector3(0), 0, 40) { }

        public PostPixelate(Vector3 EdgeColor, float EdgeWidth, float NumberOfPixels)
        {
            edgeColor = EdgeColor;
            edgeWidth = EdgeWidth;
            numberOfPixels = NumberOfPixels;
        }

        public override void Update(GameTime gameTime)
        {
            // After the base fade step, only NumberOfPixels is overwritten each frame, so it is
            // zero whenever the fade sits at zero.
            base.Update(gameTime);

            ((Pixelate)effect).NumberOfPixels = fadeValue;
        }
    }

}
