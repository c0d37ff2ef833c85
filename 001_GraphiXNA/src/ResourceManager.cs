using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GraphiXNA
{
    /// <summary>
    /// The library's own effects and textures, loaded once per device from the content it carries.
    /// </summary>
    internal class ResourceManager
    {
        public static ResourceManager FindBy(GraphicsDevice graphicsDevice)
        {
            if (dict.ContainsKey(graphicsDevice))
                return dict[graphicsDevice];
            else
            {
                var r = new ResourceManager(graphicsDevice);
                dict.Add(graphicsDevice, r);
                return r;
            }
        }

        private static Dictionary<GraphicsDevice, ResourceManager> dict = new Dictionary<GraphicsDevice, ResourceManager>();

        private ContentManager Content = null;

        private ResourceManager(GraphicsDevice graphicsDevice)
        {
            GameServiceContainer services = new GameServiceContainer();
            services.AddService(typeof(IGraphicsDeviceService), new InternalGraphicsDeviceService(graphicsDevice));
            Content = new ContentManager(services, "GraphiXNAContent");
        }

        private Effect Effect(string name) { return Content.Load<Effect>("Effects\\" + name); }

        public Effect AverageBlur { get { return Effect("AverageBlur"); } }
        public Effect ContrastAdjust { get { return Effect("ContrastAdjust"); } }
        public Effect Embossed { get { return Effect("Embossed"); } }
        public Effect Gloom { get { return Effect("Gloom"); } }
        public Effect HeatHaze { get { return Effect("HeatHaze"); } }
        public Effect Monochrome { get { return Effect("Monochrome"); } }
        public Effect Perturb { get { return Effect("Perturb"); } }
        public Effect Pinch { get { return Effect("Pinch"); } }
        public Effect GrowablePoissonDisc { get { return Effect("GrowablePoissonDisc"); } }
        public Effect Ripple { get { return Effect("Ripple"); } }
        public Effect Sharpen { get { return Effect("Sharpen"); } }
        public Effect ToneMapping { get { return Effect("ToneMapping"); } }
        public Effect GaussianBlur { get { return Effect("GaussianBlur"); } }
        public Effect RadialBlur { get { return Effect("RadialBlur"); } }
        public Effect Pixelate { get { return Effect("Pixelate"); } }

        /// <summary>
        /// The shared effect, or a copy of it of the caller's own when clone is set.
        /// </summary>
        private static Effect GetEffect(GraphicsDevice graphicsDevice, string name, bool clone)
        {
            Effect effect = FindBy(graphicsDevice).Effect(name);
            return clone ? effect.Clone(graphicsDevice) : effect;
        }

        public static Effect GetTextureMappingEffect(GraphicsDevice graphicsDevice, bool clone) { return GetEffect(graphicsDevice, "TextureMapping", clone); }
        public static Effect GetGoochyEffect(GraphicsDevice graphicsDevice, bool clone) { return GetEffect(graphicsDevice, "Goochy", clone); }
        public static Effect GetSkyBoxEffect(GraphicsDevice graphicsDevice, bool clone) { return GetEffect(graphicsDevice, "SkyBox", clone); }
        public static Effect GetNoPostProcessEffect(GraphicsDevice graphicsDevice, bool clone) { return GetEffect(graphicsDevice, "NoPostProcess", clone); }
        public static Effect GetParticleEffect(GraphicsDevice graphicsDevice) { return GetEffect(graphicsDevice, "Particle", false); }

        private static Texture2D GetTexture(GraphicsDevice graphicsDevice, string name) { return FindBy(graphicsDevice).Content.Load<Texture2D>("Textures\\" + name); }

        public static Texture2D GetMarbleTexture(GraphicsDevice graphicsDevice) { return GetTexture(graphicsDevice, "Marble"); }
        public static Texture2D GetNoise0Texture(GraphicsDevice graphicsDevice) { return GetTexture(graphicsDevice, "Noise0"); }
        public static Texture2D GetFlameTexture(GraphicsDevice graphicsDevice) { return GetTexture(graphicsDevice, "Flame"); }
        public static Texture2D GetSmokeTexture(GraphicsDevice graphicsDevice) { return GetTexture(graphicsDevice, "Smoke"); }
        public static Texture2D GetCoronaTexture(GraphicsDevice graphicsDevice) { return GetTexture(graphicsDevice, "Corona"); }
        public static Texture2D GetWhiteTexture(GraphicsDevice graphicsDevice) { return GetTexture(graphicsDevice, "White"); }
        public static Texture2D GetLogoTexture(GraphicsDevice graphicsDevice) { return GetTexture(graphicsDevice, "Logo"); }
    }
}
