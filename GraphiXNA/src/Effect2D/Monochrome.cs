/*
 * Monochrome filter for Effect2D with no adjustable values: LoadEffect returns the shared
 * monochrome effect, and OnBegin sets nothing.
 */
using Microsoft.Xna.Framework.Graphics;

namespace GraphiXNA.Effect2D
{
    /// <summary>
    /// Monochrome Effect.
    /// </summary>
    public sealed class Monochrome : Effect2D
    {
        public Monochrome(GraphicsDevice graphicsDevice) : base(graphicsDevice) { }

        protected override Effect LoadEffect()
        {
            return ContentManager.Monochrome;
        }
    }
}
