/*
 * Wraps a single-level render target so drawing can be redirected into it and read back as a
 * texture. Begin binds the target to a device slot; End unbinds that slot and captures the
 * texture. GetTexture and the implicit conversion to Texture2D return that texture, and both yield
 * null until End has run once. ApplyEffect runs an Effect2D over the last captured texture and
 * captures the result.
 */
using Microsoft.Xna.Framework.Graphics;

namespace GraphiXNA.Utils
{
    /// <summary>
    /// An Abstraction for a physical Render Target.
    /// </summary>
    public class DrawTarget
    {
        RenderTarget2D target = null;
        Texture2D Texture = null;

        SurfaceFormat m_Format = SurfaceFormat.Color;
        /// <summary>
        /// Remembers the slot bound by Begin so End clears the same one.
        /// </summary>
        int DrawTargetIndex = 0;
        int m_Width = 0;
        int m_Height = 0;

        internal GraphicsDevice GraphicsDevice = null;

        /// <summary>
        /// Initializes a new DrawTarget
        /// </summary>
        /// <param name="graphicsDevice"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public DrawTarget(GraphicsDevice graphicsDevice, int width, int height)
        {
            GraphicsDevice = graphicsDevice;
            m_Width = width;
            m_Height = height;

            // One mip level at the given size, in the Color format unless the other constructor
            // supplies a format.
            target = new RenderTarget2D(GraphicsDevice, m_Width, m_Height, 1, m_Format);
        }
        /// <summary>
        /// Initializes a new DrawTarget
        /// </summary>
        /// <param name="graphicsDevice"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="format"></param>
        public DrawTarget(GraphicsDevice graphicsDevice, int width, int height, SurfaceFormat format)
        {
            GraphicsDevice = graphicsDevice;
            m_Width = width;
            m_Height = height;
            m_Format = format;
            target = new RenderTarget2D(GraphicsDevice, m_Width, m_Height, 1, m_Format);
        }

        public static implicit operator Texture2D(DrawTarget rtt)
        {
            return rtt.Texture;
        }

        public void Begin()
        {
            Begin(0);
        }
        public void Begin(int renderTargetIndex)
        {
            DrawTargetIndex = renderTargetIndex;
            GraphicsDevice.SetRenderTarget(DrawTargetIndex, target);
        }

        public void End()
        {
            GraphicsDevice.SetRenderTarget(DrawTargetIndex, null);
            Texture = target.GetTexture();
        }

        /// <summary>
        /// Needs a prior End, because its input is the texture captured then. Afterwards, the
        /// captured texture holds the effect's output.
        /// </summary>
        public void ApplyEffect(GraphiXNA.Effect2D.Effect2D effect)
        {
            Begin();
            effect.Draw(Texture);
            End();
        }

        public Texture2D GetTexture()
        {
            return Texture;
        }
    }
}
