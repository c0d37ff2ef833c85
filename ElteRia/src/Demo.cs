/*
 * Plays a beat-timed demo. A SoundManager turns elapsed game time into a beat count, and each
 * scene built in LoadContent through NewScene covers a window of beats. Update moves the clock
 * forward, exits once the beat reaches the latest scene end, and updates only the scenes active at
 * the current whole beat. Draw clears the screen and has each active scene Process and then Draw
 * in list order. NewScene reads the viewport and loads content, so it can only run once the
 * graphics device exists. All scenes are loaded together after both have been filled in.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ElteRia
{
    /// <summary>
    /// The demo: two scenes played to the beat, then it exits.
    /// </summary>
    public class Demo : Game
    {
        /// <summary>
        /// At 120 beats per minute, SoundManager computes 60000 / 120 = 500 ms per beat, so scene 1
        /// (beats 0 to 8) lasts 4 seconds.
        /// </summary>
        const float BeatsPerMinute = 120;

        GraphicsDeviceManager graphics;
        SoundManager soundManager;
        FPS fps;
        SpriteBatch spriteBatch;
        List<Object3dManager> scenes = new List<Object3dManager>();
        /// <summary>
        /// Holds the largest end beat passed to NewScene. With the two scenes here it is 16, so
        /// Update exits after 16 × 500 ms = 8 seconds.
        /// </summary>
        float endBeat;

        public Demo()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            soundManager = new SoundManager(BeatsPerMinute);
            // Registered in Game.Services under its own type, so other components can look it up.
            Services.AddService(typeof(SoundManager), soundManager);
            Components.Add(new InputHandler(this));
            fps = new FPS(this);
            Components.Add(fps);
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // Read once so the same value reaches every scene's Load. At 120 BPM it is 500.
            float millisecondPerBeat = soundManager.MillisecondPerBeat;
            Effect particleEffect = Content.Load<Effect>(@"Shaders\ParticleSystem\particle");
            Texture2D particleTexture = Content.Load<Texture2D>(@"Textures\ParticleSystem\particle");

            // scene 1: objects, a radial blur, a camera shake, ribbons that flash, layers, emitters, MegaParticles
            Object3dManager scene = NewScene(0, 8, @"Paths\scene1");
            scene.Object3dList.Add(Content.Load<Object3d>(@"Objects\torus"));
            scene.PostList.Add(Content.Load<PostRadial>(@"Posts\radial"));
            scene.CameraShakeList.Add(Content.Load<CameraShake>(@"Shakes\shake"));
            // Two ribbons. The first starts at x 0 with direction (0.4, 0.3, 0.5). The second
            // starts at x 50 with direction (0.4, -0.7, 0.5). Ribbon normalises each direction.
            // Both have 60 cubes, speed 40, bounds 150, radius 30, turn 20 degrees a second and
            // cube size 6.
            for (int i = 0; i < 2; i++)
            {
                Ribbon ribbon = new Ribbon(60, Color.Blue, Color.White, new Vector3(i * 50, 0, 0), 40, 150, 30, 20, new Vector3(6, 6, 6), new Vector3(0.4f, 0.3f - i, 0.5f));
                ribbon.GraphicsDevice = GraphicsDevice;
                ribbon.Content = Content;
                // Load must run before the ribbon is drawn, because Draw walks the cube model's
                // meshes.
                ribbon.Load(Content);
                scene.RibbonList.Add(ribbon);
            }
            scene.RibbonFlashList.AddRange(new float[] { 2, 4, 6 });
            scene.LayerList.Add(new Layer(Content.Load<Texture2D>(@"Textures\Layers\stars"), Vector2.Zero, new Vector2(-10, 0), 0, 8, LayerPosition.Back));
            scene.LayerList.Add(new Layer(Content.Load<Texture2D>(@"Textures\Layers\title"), new Vector2(272, 500), Vector2.Zero, 2, 6, LayerPosition.Front));
            ParticleEmitter emitter = new ParticleEmitter(GraphicsDevice, new Vector3(0, -100, 0), particleEffect, particleTexture, Color.Red);
            emitter.ScaleLife = true;
            emitter.ScalePosition = true;
            scene.ParticleEmitterList.Add(emitter);
            scene.MegaParticles.ModelAssets.Add(@"Models\MegaParticles\model");
            scene.MegaParticles.ParticleAssets.Add(@"Models\MegaParticles\particles");

            // scene 2: greetings, snakes that explode, party pics, pixelate and heat haze
            scene = NewScene(8, 16, @"Paths\scene2");
            scene.Object3dList.Add(Content.Load<Object3d>(@"Objects\sphere"));
            scene.PostList.Add(Content.Load<PostPixelate>(@"Posts\pixelate"));
            scene.PostList.Add(Content.Load<PostHeatHaze>(@"Posts\heathaze"));
            // One BasicEffect is shared by all greeting cards and the party pics. TexturedQuad
            // sets every value it needs on the effect before each draw, so sharing it carries no
            // state between quads.
            BasicEffect cardEffect = new BasicEffect(GraphicsDevice, null);
            Texture2D card = Content.Load<Texture2D>(@"Textures\Greetings\card");
            // Three cards centred at x = -1000, 0 and 1000. Each spans 400 units wide (x ± 200)
            // and 200 units tall (y ± 100).
            for (int i = 0; i < 3; i++)
            {
                float x = -1000 + i * 1000;
                scene.GreetingsGrid.greetingCards.Add(new GreetingsCard(GraphicsDevice, new Vector3(x - 200, 100, 0), new Vector3(x + 200, 100, 0), new Vector3(x - 200, -100, 0), new Vector3(x + 200, -100, 0), cardEffect, card, particleEffect, particleTexture));
            }
            scene.SnakesAlive = new SnakesAlive(GraphicsDevice, Content, 3);
            scene.SnakesAlive.ExplodeBeat = 13;
            scene.PartyPics = new PartyPics(GraphicsDevice, Content, cardEffect, new List<string> { @"Textures\PartyPics\party1", @"Textures\PartyPics\party2", @"Textures\PartyPics\party3" }, 300);

            // Runs after both scenes are fully configured, so every list is filled before any
            // scene loads.
            foreach (Object3dManager s in scenes)
                s.Load(Content, millisecondPerBeat);
        }

        internal Object3dManager NewScene(float startBeat, float endBeat, string path)
        {
            Object3dManager scene = new Object3dManager(this);
            scene.TimingList.Add(new Timing(startBeat, startBeat, endBeat, 1, 1, soundManager.MillisecondPerBeat));
            // The width is cast to float before dividing. Integer division would give 1 for 800 /
            // 600 instead of 1.333.
            scene.Camera.SetLens(MathHelper.PiOver4, (float)GraphicsDevice.Viewport.Width / GraphicsDevice.Viewport.Height, 1, 10000);
            scene.XmlKeyFrameSequences = Content.Load<List<XMLKeyFrameSequence>>(path);
            scene.CameraPath.LoadPipeline(scene.XmlKeyFrameSequences, BeatsPerMinute);
            scenes.Add(scene);
            // Keeps the maximum, so adding a scene that ends earlier never shortens the demo.
            this.endBeat = Math.Max(this.endBeat, endBeat);
            return scene;
        }

        protected override void Update(GameTime gameTime)
        {
            soundManager.Update(gameTime);
            // Checked on the fractional beat before any scene updates. With endBeat 16, Exit is
            // called on the first frame where 16 × 500 ms have passed.
            if (soundManager.Beatf >= endBeat)
                Exit();

            // Activity is tested on the whole beat (Beat), while Update also receives the
            // fractional beat (Beatf) for smooth motion.
            foreach (Object3dManager scene in scenes)
                if (scene.IsActive(soundManager.Beat))
                    scene.Update(ref gameTime, soundManager.Beat, soundManager.Beatf);

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            // Clears colour to transparent black, depth to 1 and stencil to 0 before any scene
            // draws.
            GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.TransparentBlack, 1, 0);
            foreach (Object3dManager scene in scenes)
            {
                if (scene.IsActive(soundManager.Beat))
                {
                    scene.Process(ref gameTime, ref spriteBatch, soundManager.Beat);
                    scene.Draw(ref spriteBatch);
                }
            }

            base.Draw(gameTime);
            // The title is updated after base.Draw, so it shows the rate the FPS component last
            // reported.
            Window.Title = "ElteRia " + fps.FrameRate.ToString("0") + " fps";
        }

        public static void Main()
        {
            new Demo().Run();
        }
    }
}
