using Microsoft.Xna.Framework.Graphics;

namespace GraphiXNA.Effect2D
{
    /// <summary>
    /// Base 2D Effect.
    /// </summary>
    public abstract class Effect2D
    {
        internal ResourceManager ContentManager = null;
        internal Microsoft.Xna.Framework.Vector2 ScreenSize = Microsoft.Xna.Framework.Vector2.Zero;
        internal GraphicsDevice GraphicsDevice = null;
        internal Quadrangle FullScreenQuad = null;

        private Effect effect = null;

        /// <summary>
        /// Initializes the Effect.
        /// </summary>
        internal Effect2D(GraphicsDevice graphicsDevice)
        {
            // ScreenSize is read once from the back buffer here and is not refreshed if the back
            // buffer changes later.
            GraphicsDevice = graphicsDevice;
            ContentManager = ResourceManager.FindBy(graphicsDevice);
            FullScreenQuad = Quadrangle.FindBy(graphicsDevice);
            ScreenSize.X = graphicsDevice.PresentationParameters.BackBufferWidth;
            ScreenSize.Y = graphicsDevice.PresentationParameters.BackBufferHeight;

            // Derived field initializers have already run at this point but derived constructor
            // bodies have not, so LoadEffect must not depend on anything set in a subclass
            // constructor.
            effect = LoadEffect();
        }

        /// <summary>
        /// Set the Texture as the Source Texture
        /// </summary>
        /// <param name="texture"></param>
        public void Draw(Texture2D texture)
        {
            // The source texture is read by the shader from sampler 0.
            GraphicsDevice.Textures[0] = texture;
            
            // Quad state and OnBegin parameter values are set before effect.Begin so they are in
            // place when the effect starts; only the first pass is drawn.
            FullScreenQuad.OnDraw();
            OnBegin();
            effect.Begin();

            EffectPass pass = effect.CurrentTechnique.Passes[0];
            pass.Begin();
            FullScreenQuad.ForEachPass();
            pass.End();

            effect.End();
        }

        /// <summary>
        /// Do Custom Sets On Each Pass Begin Here
        /// </summary>
        protected internal virtual void OnBegin() { }

        /// <summary>
        /// Sets the Effect and Loads it.
        /// </summary>
        /// <returns>The Loaded Effect</returns>
        protected abstract Effect LoadEffect();

        /// <summary>
        /// Virtual Update Routine.
        /// </summary>
        public virtual void Update(Microsoft.Xna.Framework.GameTime gameTime) { }

        /// <summary>
        /// The hash follows the loaded Effect object; Equals is not overridden.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return effect.GetHashCode();
        }
    }
}
