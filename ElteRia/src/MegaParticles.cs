/*
 * Renders one set of models and one set of particle models to separate offscreen targets. The
 * particle image gets a radial blur and then a horizontal Gaussian blur, and the result is
 * alpha-blended over the model image into a composite texture. The asset lists must be filled
 * before Load, which creates the targets, models and effects. Each frame, Process must then run
 * before Draw, which only copies the composite to the current target. Both Process and Draw do
 * nothing while ParticleAssets is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using GraphiXNA.Effect2D;

namespace ElteRia
{
    public class MegaParticles
    {
        /// <summary>
        /// Used only as scratch while loading. The loaded models are kept in modelList and
        /// particleList.
        /// </summary>
        private Model model;
        private List<Model> modelList;
        private List<Model> particleList;
        private List<String> modelAssets;
        private List<String> particleAssets;
        private GraphicsDevice graphicsDevice;          //Used for drawing scene.

        //asset paths
        public List<String> ModelAssets
        {
            // Only names present when Load runs are loaded. Entries added later are never drawn.
            get { return modelAssets; }
            set { modelAssets = value; }
        }

        public List<String> ParticleAssets
        {
            get { return particleAssets; }
            set { particleAssets = value; }
        }

        //transforms
        private Matrix world;

        //render targets
        private RenderTarget2D modelTarget;
        private RenderTarget2D particlesTarget;
        private RenderTarget2D blurTarget;
        private RenderTarget2D compositeTarget;

        //textures
        private Texture2D modelTexture;
        private Texture2D particlesTexture;
        private Texture2D blurTexture;
        private Texture2D noiseTexture;
        private Texture2D compositeTexture;
            
        //effects
        private RadialBlur radialBlur;
        private GaussianBlur gaussianBlur;
        private Noise noise;

        /// <summary>
        /// Noise effect texture scale.
        /// </summary>
        public float NoiseScale = 1.0f;
        
        /// <summary>
        /// Blur width.
        /// </summary>
        public float BlurTheta = 100;                 //width of gaussian blur

        /// <summary>
        /// Blur amount for radial blurring.
        /// </summary>
        public float RadialBlurAmount = -0.2f;          //blur level

        /// <summary>
        /// Initial blur offset.
        /// </summary>
        public float RadialBlurStart = 1;               //start location

        public MegaParticles(GraphicsDevice GraphicsDevice)
        {
            graphicsDevice = GraphicsDevice;

            modelList = new List<Model>();
            particleList = new List<Model>();

            modelAssets = new List<string>();
            particleAssets = new List<string>();
        }

        public void Load(ContentManager Content)
        {
            // All four targets are sized to the viewport at the time Load runs. If the viewport
            // changes later, the targets keep their old size.
            modelTarget = new RenderTarget2D(graphicsDevice,
                    graphicsDevice.Viewport.Width,
                    graphicsDevice.Viewport.Height,
                    1,
                    SurfaceFormat.Color,
                    RenderTargetUsage.PreserveContents);

            particlesTarget = new RenderTarget2D(graphicsDevice,
                graphicsDevice.Viewport.Width,
                graphicsDevice.Viewport.Height,
                1,
                SurfaceFormat.Color,
                RenderTargetUsage.PreserveContents);

            blurTarget = new RenderTarget2D(graphicsDevice,
                graphicsDevice.Viewport.Width,
                graphicsDevice.Viewport.Height,
                1,
                SurfaceFormat.Color);

            compositeTarget = new RenderTarget2D(graphicsDevice,
                graphicsDevice.Viewport.Width,
                graphicsDevice.Viewport.Height,
                1,
                SurfaceFormat.Color);

            noiseTexture = Content.Load<Texture2D>("Textures\\Clouds\\noise");

            // Each asset is loaded in list order and appended, so drawing order follows the asset
            // lists.
            foreach (string asset in modelAssets)
            {
                model = Content.Load<Model>(asset);
                modelList.Add(model);
            }

            foreach (string asset in particleAssets)
            {
                model = Content.Load<Model>(asset);
                particleList.Add(model);
            }

            radialBlur = new RadialBlur(graphicsDevice);
            gaussianBlur = new GaussianBlur(graphicsDevice);
            noise = new Noise(graphicsDevice);
        }

        /// <summary>
        /// Places every mesh at its bone's absolute transform and then scales it uniformly about
        /// the world origin. Each mesh effect is cast to BasicEffect, so a mesh with any other
        /// effect type throws InvalidCastException.
        /// </summary>
        private void DrawModel(Model Model, Camera Camera, float Scale)
        {
            Matrix[] transforms = new Matrix[Model.Bones.Count];
            Model.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in Model.Meshes)
            {
                // The scale is applied after the bone transform, so bone offsets are scaled too. A
                // bone at (1,0,0) with a scale of 4 ends up at (4,0,0).
                world = transforms[mesh.ParentBone.Index] * Matrix.CreateScale(Scale);

                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.World = world;
                    effect.View = Camera.View;
                    effect.Projection = Camera.Projection;
                    effect.EnableDefaultLighting();
                }

                mesh.Draw();
            }
        }

        public void Process(ref SpriteBatch SpriteBatch, Camera Camera, MegaParticleDrawMode drawMode)
        {
            // Returns when there are no particle assets, even if models exist. In that case
            // compositeTexture keeps its previous contents.
            if (particleAssets.Count < 1) return;

            // Culling is turned off for every later draw on the device, and this method does not
            // restore it.
            graphicsDevice.RenderState.CullMode = CullMode.None;

            //draw models to model target
            graphicsDevice.SetRenderTarget(0, modelTarget);
            // Clearing to transparent black leaves alpha at 0 wherever nothing is drawn, so the
            // later alpha-blended composite shows through there.
            graphicsDevice.Clear(ClearOptions.Target, Color.TransparentBlack, 1.0f, 0);

            foreach (Model m in modelList)
                DrawModel(m, Camera, 4);

            // The target is unbound before GetTexture so the texture holds the finished render.
            graphicsDevice.SetRenderTarget(0, null);
            modelTexture = modelTarget.GetTexture();

            //draw models and particles to particles target
            graphicsDevice.SetRenderTarget(0, particlesTarget);
            graphicsDevice.Clear(ClearOptions.Target, Color.TransparentBlack, 1.0f, 0);

            foreach (Model m in modelList)
                DrawModel(m, Camera, 4);

            // This clear discards the models just drawn to particlesTarget, so particlesTexture
            // ends up holding only the particle models.
            graphicsDevice.Clear(ClearOptions.Target, Color.TransparentBlack, 1.0f, 0);

            foreach (Model m in particleList)
                DrawModel(m, Camera, 4);

            graphicsDevice.SetRenderTarget(0, null);
            particlesTexture = particlesTarget.GetTexture();

            /// make particle texture blur
            graphicsDevice.SetRenderTarget(0, blurTarget);
            graphicsDevice.Clear(ClearOptions.Target, Color.TransparentBlack, 1.0f, 0);

            radialBlur.Amount = RadialBlurAmount;
            radialBlur.BlurStart = RadialBlurStart;
            // (0.5, 0.5) is the centre of the texture in texture coordinates, so the blur radiates
            // from the middle of the screen.
            radialBlur.Center = new Vector2(0.5f, 0.5f);
            radialBlur.Draw(particlesTexture);
            graphicsDevice.SetRenderTarget(0, null);
            blurTexture = blurTarget.GetTexture();

            // particlesTarget is reused as the output of the Gaussian pass. particlesTexture was
            // already taken, and blurTexture is repointed to the horizontally blurred image.
            graphicsDevice.SetRenderTarget(0, particlesTarget);
            gaussianBlur.Direction = GaussianBlur.GaussianDirection.Horizontal;
            gaussianBlur.BlurTheta = BlurTheta;
            gaussianBlur.Draw(blurTexture);
            graphicsDevice.SetRenderTarget(0, null);
            blurTexture = particlesTarget.GetTexture();

            //composite the model and particle textures
            graphicsDevice.SetRenderTarget(0, compositeTarget);
            graphicsDevice.Clear(ClearOptions.Target, Color.TransparentBlack, 1.0f, 0);

            // SaveState makes End restore the device state that was in effect before Begin.
            SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            SpriteBatch.Draw(modelTexture, Vector2.Zero, Color.White);
            // The blurred particles are drawn at an alpha of 200/255, about 78 percent, over the
            // fully opaque model image.
            SpriteBatch.Draw(blurTexture, Vector2.Zero, new Color(255, 255, 255, 200));
            SpriteBatch.End();

            graphicsDevice.SetRenderTarget(0, null);
            compositeTexture = compositeTarget.GetTexture();
        }

        /// <summary>
        /// Draws to whatever target is bound, at the origin and untinted. Process must have run
        /// earlier so that compositeTexture exists.
        /// </summary>
        public void Draw(ref SpriteBatch SpriteBatch, MegaParticleDrawMode drawMode)
        {
            if (particleAssets.Count < 1) return;
            
            //draw composite texture to the back buffer
            SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            SpriteBatch.Draw(compositeTexture, Vector2.Zero, Color.White);
            SpriteBatch.End();
        }

        /// <summary>
        /// This is used for debugging blurs.  Writes the texture's pixels to the trace output.
        /// </summary>
        protected void DumpScreen(Texture2D texture)
        {
            // The buffer is sized from the viewport, so the texture passed in must have exactly
            // the viewport's dimensions for GetData to accept the array.
            int w = graphicsDevice.Viewport.Width;
            int h = graphicsDevice.Viewport.Height;

            Color[] back = new Color[w * h];

            texture.GetData<Color>(back);

            System.Diagnostics.Trace.WriteLine(String.Format("ss {0} {1}", w, h));
            StringBuilder stb = new StringBuilder("ss ");
            for (int y = 0; y < h; ++y)
                for (int x = 0; x < w; ++x)
                {
                    // Rows are read bottom-up. When y is 0, row h-1 is read. Each pixel is written
                    // as eight hex digits of its packed value.
                    stb.AppendFormat("{0:X8}", back[(h - y - 1) * w + x].PackedValue);

                    // Output is flushed after every 64th pixel, at running indices 63, 127 and so
                    // on. Setting Length back to 3 keeps the "ss " prefix for the next line.
                    if ((y * w + x & 0x3F) == 0x3F)
                    {
                        System.Diagnostics.Trace.WriteLine(stb.ToString());
                        stb.Length = "ss ".Length;
                    }
                    else
                        stb.Append(' ');
                }

            // Writes the final partial line when the pixel count is not a multiple of 64.
            if (stb.Length > "ss ".Length)
                System.Diagnostics.Trace.WriteLine(stb.ToString());
            System.Diagnostics.Trace.WriteLine("ss end");
        }
    }
}
