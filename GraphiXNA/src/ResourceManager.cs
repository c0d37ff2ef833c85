/*
 * Keeps one ResourceManager per GraphicsDevice in a static dictionary; each owns a ContentManager
 * rooted at GraphiXNAContent that reaches its device through a private service container. Effects
 * and textures all come through Content.Load, and an XNA ContentManager returns its cached object
 * when the same asset name is loaded again. So every caller on a device gets the same Effect or
 * Texture2D unless it asks GetEffect for a clone. Entries are only ever added to the dictionary.
 */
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
        /// <summary>
        /// The first call for a device builds its manager; later calls for the same device object
        /// return that one.
        /// </summary>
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
            // The ContentManager gets the device it loads onto from the IGraphicsDeviceService in
            // this container, which holds only that service.
            GameServiceContainer services = new GameServiceContainer();
            services.AddService(typeof(IGraphicsDeviceService), new InternalGraphicsDeviceService(graphicsDevice));
            Content = new ContentManager(services, "GraphiXNAContent");
        }

        /// <summary>
        /// Asset names are relative to the content root, e.g. Effects\Pixelate for Pixelate.
        /// </summary>
        private Effect LoadEffect(string name) { return Content.Load<Effect>("Effects\\" + name); }

        /// <summary>
        /// Each get calls Load again but receives the cached instance, so settings written to these
        /// effects are shared by all their users on the device.
        /// </summary>
        public Effect AverageBlur { get { return LoadEffect("AverageBlur"); } }
        public Effect ContrastAdjust { get { return LoadEffect("ContrastAdjust"); } }
        public Effect Embossed { get { return LoadEffect("Embossed"); } }
        public Effect Gloom { get { return LoadEffect("Gloom"); } }
        public Effect HeatHaze { get { return LoadEffect("HeatHaze"); } }
        public Effect Monochrome { get { return LoadEffect("Monochrome"); } }
        public Effect Perturb { get { return LoadEffect("Perturb"); } }
        public Effect Pinch { get { return LoadEffect("Pinch"); } }
        public Effect GrowablePoissonDisc { get { return LoadEffect("GrowablePoissonDisc"); } }
        public Effect Ripple { get { return LoadEffect("Ripple"); } }
        public Effect Sharpen { get { return LoadEffect("Sharpen"); } }
        public Effect ToneMapping { get { return LoadEffect("ToneMapping"); } }
        public Effect GaussianBlur { get { return LoadEffect("GaussianBlur"); } }
        public Effect RadialBlur { get { return LoadEffect("RadialBlur"); } }
        public Effect Pixelate { get { return LoadEffect("Pixelate"); } }

        /// <summary>
        /// The shared effect, or a copy of it of the caller's own when clone is set.
        /// </summary>
        private static Effect GetEffect(GraphicsDevice graphicsDevice, string name, bool clone)
        {
            Effect effect = FindBy(graphicsDevice).LoadEffect(name);
            // A clone has its own parameter values, so callers that set parameters independently
            // pass clone true; with false they change the shared effect that other callers on the
            // device also see.
            return clone ? effect.Clone(graphicsDevice) : effect;
        }

        public static Effect GetTextureMappingEffect(GraphicsDevice graphicsDevice, bool clone) { return GetEffect(graphicsDevice, "TextureMapping", clone); }
        public static Effect GetGoochyEffect(GraphicsDevice graphicsDevice, bool clone) { return GetEffect(graphicsDevice, "Goochy", clone); }
        public static Effect GetSkyBoxEffect(GraphicsDevice graphicsDevice, bool clone) { return GetEffect(graphicsDevice, "SkyBox", clone); }
        public static Effect GetNoPostProcessEffect(GraphicsDevice graphicsDevice, bool clone) { return GetEffect(graphicsDevice, "NoPostProcess", clone); }
        /// <summary>
        /// Never cloned: ParticleEmitter keeps the shared Particle effect and rewrites its
        /// parameters before each draw.
        /// </summary>
        public static Effect GetParticleEffect(GraphicsDevice graphicsDevice) { return GetEffect(graphicsDevice, "Particle", false); }

        /// <summary>
        /// Textures load from Textures under the content root and are likewise shared per device.
        /// </summary>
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
