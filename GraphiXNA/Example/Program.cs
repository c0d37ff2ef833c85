/*
 * Loads a camera, sky box, torus with a material, fire and smoke particle systems, an off-screen
 * DrawTarget, a pinch post effect and a logo. Update counts frames and exits after a few, sets the
 * camera rotation from elapsed time, and adds and updates one flame particle and one smoke
 * particle each frame. Draw renders sky, torus and fire into the DrawTarget between Begin and End.
 * It then draws the pinch effect from that target, and the logo on top.
 */
using GraphiXNA.Cameras;
using GraphiXNA.Effect2D;
using GraphiXNA.Graphics;
using GraphiXNA.Graphics.Library;
using GraphiXNA.Materials;
using GraphiXNA.ParticleSystems;
using GraphiXNA.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GraphiXNA.Example
{
    /// <summary>
    /// Draws a few frames of a torus with a material under a sky box, with fire, through a post effect and under
    /// the logo, then exits. Run it with XNA_TRACE=1 to see the draw calls.
    /// </summary>
    public class ExampleGame : Game
    {
        private GraphicsDeviceManager graphics;
        private Camera camera;
        private SkyBox sky;
        private Torus torus;
        private Goochy material;
        private FireParticleSystem fire;
        private DrawTarget scene;
        private Pinch pinch;
        private Logo logo;
        private int frames;

        public ExampleGame()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
        }

        protected override void LoadContent()
        {
            camera = new Camera();
            camera.Position = new Vector3(0, 2, 12);
            camera.Activate();
            sky = new SkyBox(Content.Load<TextureCube>("Sky"));
            torus = new Torus(GraphicsDevice, 2, 1, 16);
            material = new Goochy(GraphicsDevice);
            fire = new FireParticleSystem(GraphicsDevice);
            // The target is sized to the viewport, so the post effect covers the screen
            // one-to-one.
            scene = new DrawTarget(GraphicsDevice, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height);
            pinch = new Pinch(GraphicsDevice);
            logo = new Logo(GraphicsDevice);
        }

        protected override void Update(GameTime gameTime)
        {
            // Pre-increment means the fourth Update call is the one that calls Exit.
            if (++frames > 3)
                Exit();
            camera.Rotation.Set((float)gameTime.TotalGameTime.TotalSeconds / 4, 0, 0);
            camera.Commit();
            fire.Flame.AddParticle(new Vector3(0, -3, 0), Vector3.Zero);
            fire.Smoke.AddParticle(new Vector3(0, -2, 0), Vector3.Zero);
            fire.Flame.Update(gameTime);
            fire.Smoke.Update(gameTime);
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            // Everything drawn before scene.End goes into the off-screen target rather than the
            // back buffer.
            scene.Begin();
            sky.Draw();
            // The torus spins about Y at one radian per second of game time.
            material.SetWorld(Matrix.CreateRotationY((float)gameTime.TotalGameTime.TotalSeconds));
            material.Begin();
            material.Draw(torus);
            material.End();
            fire.Draw();
            scene.End();

            // Runs after scene.End, so the pinch reads the finished scene.
            pinch.Draw(scene);
            logo.Draw();
            base.Draw(gameTime);
        }

        public static void Main()
        {
            new ExampleGame().Run();
        }
    }
}
