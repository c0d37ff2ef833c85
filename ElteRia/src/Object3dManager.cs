/*
 * Owns every timed element of a scene and drives its per-frame update and multi-pass rendering.
 * Load must run before Update or Process because it prepares the sky sphere and its effect. Update
 * also needs a non-empty timingList and an assigned xmlKeyFrameSequences, which the constructor
 * leaves null. Update moves the camera from keyboard, gamepad, keyframe paths and shakes, then
 * advances elements whose beat window holds the current beat. Process renders sky and scene into
 * separate targets, chains active post effects over the scene, and composites everything into one
 * texture, which Draw blits with the fade alpha.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ElteRia
{
    public class Object3dManager
    {
        /// <summary>
        /// Holds -1 until the first Update, which records the game time the fade clock is measured
        /// from.
        /// </summary>
        double startTime = -1;
        List<Post> postList;
        Matrix world = Matrix.Identity;
        List<Object3d> object3dList;
        List<Ribbon> ribbonList;
        List<CameraShake> cameraShakeList;
        List<Layer> layerList;
        List<ParticleEmitter> particleEmitterList;
        /// <summary>
        /// Beats at which every ribbon flashes; checked at the end of Update.
        /// </summary>
        List<float> ribbonFlashList;
        Camera camera;
        PathState pathState;
        Path cameraPath;
        List<XMLKeyFrameSequence> xmlKeyFrameSequences;
        Model skySphere;
        Effect skySphereEffect;
        GraphicsDevice graphicsDevice;
        Texture2D sceneTexture, skyTexture, compositeTexture;
        RenderTarget2D sceneRenderTarget, skyRenderTarget, compositeRenderTarget, postRenderTarget;
        LensFlare lensFlare;
        LineManager lineManager;
        MegaParticles megaParticles;
        GreetingsGrid greetingsGrid;
        SnakesAlive snakesAlive;
        PartyPics partyPics;
        /// <summary>
        /// Fade opacity kept between 0 and 255 by Update and used as the alpha of the final blit in
        /// Draw; it starts at 0, so the scene fades in.
        /// </summary>
        float alpha;
        List<Timing> timingList;
        /// <summary>
        /// Chosen by IsActive and read by Update and CurrentTiming; it keeps its last value when
        /// IsActive finds no matching window.
        /// </summary>
        public int timingIndex;
        float millisecondPerBeat;
        public List<Post> PostList
        {
            get { return postList; }
            set { postList = value; }
        }
        public List<Object3d> Object3dList
        {
            get { return object3dList; }
            set { object3dList = value; }
        }
        public List<Ribbon> RibbonList
        {
            get { return ribbonList; }
            set { ribbonList = value; }
        }
        public List<CameraShake> CameraShakeList
        {
            get { return cameraShakeList; }
            set { cameraShakeList = value; }
        }
        public List<Layer> LayerList
        {
            get { return layerList; }
            set { layerList = value; }
        }
        public List<ParticleEmitter> ParticleEmitterList
        {
            get { return particleEmitterList; }
            set { particleEmitterList = value; }
        }
        public List<float> RibbonFlashList
        {
            get { return ribbonFlashList; }
            set { ribbonFlashList = value; }
        }
        public Camera Camera
        {
            get { return camera; }
            set { camera = value; }
        }
        public Path CameraPath
        {
            get { return cameraPath; }
            set { cameraPath = value; }
        }
        public PathState PathState
        {
            get { return pathState; }
            set { pathState = value; }
        }
        public List<XMLKeyFrameSequence> XmlKeyFrameSequences
        {
            get { return xmlKeyFrameSequences; }
            set { xmlKeyFrameSequences = value; }
        }
        public Texture2D SceneTexture
        {
            get { return sceneTexture; }
        }
        public Texture2D SkyTexture
        {
            get { return skyTexture; }
        }
        public MegaParticles MegaParticles
        {
            get { return megaParticles; }
            set { megaParticles = value; }
        }
        public GreetingsGrid GreetingsGrid
        {
            get { return greetingsGrid; }
            set { greetingsGrid = value; }
        }
        public SnakesAlive SnakesAlive
        {
            get { return snakesAlive; }
            set { snakesAlive = value; }
        }
        public PartyPics PartyPics
        {
            get { return partyPics; }
            set { partyPics = value; }
        }
        public List<Timing> TimingList
        {
            get { return timingList; }
            set { timingList = value; }
        }
        /// <summary>
        /// Throws if timingList is empty or timingIndex is outside its range.
        /// </summary>
        public Timing CurrentTiming
        {
            get
            {
                return timingList[timingIndex];
            }
        }
        public bool DrawSkybox = true;
        public Object3dManager(Game game)
        {    
            graphicsDevice = game.GraphicsDevice;
            timingList = new List<Timing>();
            object3dList = new List<Object3d>();
            postList = new List<Post>();
            ribbonList = new List<Ribbon>();
            cameraShakeList = new List<CameraShake>();
            layerList = new List<Layer>();
            particleEmitterList = new List<ParticleEmitter>();
            ribbonFlashList = new List<float>();
            camera = new Camera();
            cameraShakeList = new List<CameraShake>();
            cameraPath = new Path();
            pathState = PathState.Pause;
            // All four targets match the viewport size, so their textures drawn at Vector2.Zero
            // without scaling cover the viewport exactly.
            sceneRenderTarget = new RenderTarget2D(graphicsDevice, graphicsDevice.Viewport.Width, graphicsDevice.Viewport.Height, 1, SurfaceFormat.Color);
            skyRenderTarget = new RenderTarget2D(graphicsDevice, graphicsDevice.Viewport.Width, graphicsDevice.Viewport.Height, 1, SurfaceFormat.Color);
            compositeRenderTarget = new RenderTarget2D(graphicsDevice, graphicsDevice.Viewport.Width, graphicsDevice.Viewport.Height, 1, SurfaceFormat.Color);
            postRenderTarget = new RenderTarget2D(graphicsDevice, graphicsDevice.Viewport.Width, graphicsDevice.Viewport.Height, 1, SurfaceFormat.Color);
            lineManager = new LineManager(game.GraphicsDevice, game.Content);
            lensFlare = new LensFlare(game);
            megaParticles = new MegaParticles(game.GraphicsDevice);
            greetingsGrid = new GreetingsGrid(graphicsDevice, game.Content, game.Content.Load<Texture2D>("Textures\\ParticleSystem\\particle")); //Particle texture 
            // Snakes and party pics stay null until assigned, and Update and Process skip them
            // while null.
            SnakesAlive = null;
        }
        /// <summary>
        /// Windows are half-open, StartBeat inclusive and EndBeat exclusive, and the first match in
        /// list order wins: with windows [0,16) and [16,32), beat 16 selects index 1. The match is
        /// stored in timingIndex, which Update then uses for fading.
        /// </summary>
        public bool IsActive(float Beat)
        {
            int i = 0;
            foreach (Timing element in timingList)
            {
                if (Beat >= element.StartBeat && Beat < element.EndBeat)
                {
                    timingIndex = i;
                    return true;
                }
                i++;
            }
            return false;
        }
        /// <summary>
        /// Linear search returning the first object whose Tag equals the argument, or null when
        /// none matches.
        /// </summary>
        public Object3d Object3dFromTag(string Tag)
        {
            Object3d obj3d = null;
            foreach (Object3d o in object3dList)
            {
                if (o.Tag == Tag)
                {
                    obj3d = o;
                    break;
                }
            }
            return obj3d;
        }
        public void Load(ContentManager Content, float MillisecondPerBeat)
        {
            skySphereEffect = Content.Load<Effect>("Shaders\\SkySphere\\SkySphere");
            TextureCube texture = Content.Load<TextureCube>("Textures\\SkySphere\\Stars 1");
            skySphere = Content.Load<Model>("Models\\SkySphere\\SphereHighPoly");
            // Initial matrices come from the static active camera; Process overwrites them with
            // this manager's camera before each sky draw.
            skySphereEffect.Parameters["ViewMatrix"].SetValue(ElteRia.Camera.ActiveCamera.View);
            skySphereEffect.Parameters["ProjectionMatrix"].SetValue(ElteRia.Camera.ActiveCamera.Projection);
            skySphereEffect.Parameters["SkyboxTexture"].SetValue(texture);
            // Giving every mesh part the sky effect lets mesh.Draw in Process render the sphere
            // with it without further setup.
            foreach (ModelMesh mesh in skySphere.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    part.Effect = skySphereEffect;
                }
            }
            millisecondPerBeat = MillisecondPerBeat;
            lensFlare.LoadContent();
            // Particle assets must be registered before Load is called, or the particle system is
            // never loaded.
            if (megaParticles.ParticleAssets.Count > 0)
            {
                megaParticles.Load(Content);
            }
        }
        public void Update(ref GameTime gameTime, float beat, float beatf)
        {
            if(startTime == -1)
            {
                startTime = gameTime.TotalGameTime.TotalSeconds;
            }
            // Measured from the manager's first Update, not from the start of the current timing
            // window.
            double elapsedSeconds = gameTime.TotalGameTime.TotalSeconds - startTime;
            
            // Before FadeOutBegin, alpha rises by FadeInIncrement per second up to 255; afterwards
            // it falls by FadeOutDecrement per second down to 0. With FadeInIncrement 127.5 at 60
            // frames per second it gains about 2.1 per frame and is opaque after 2 s.
            if(elapsedSeconds < timingList[timingIndex].FadeOutBegin)
            {
                alpha = Math.Min(255, alpha  + (timingList[timingIndex].FadeInIncrement * (float)gameTime.ElapsedGameTime.TotalSeconds));
            }
            else
            {
                alpha = Math.Max(0, alpha - (timingList[timingIndex].FadeOutDecrement * (float)gameTime.ElapsedGameTime.TotalSeconds));
            }
            lensFlare.View = camera.View;
            lensFlare.Projection = camera.Projection;
            camera.UpdateKeyBoard(Keyboard.GetState(), gameTime);
            camera.UpdateGamePad(GamePad.GetState(PlayerIndex.One), gameTime);   
            int index = 0;
            // A sequence starts only on an update whose beat exactly equals its StartBeat; index
            // is its list position and selects the sequence the path plays.
            foreach (XMLKeyFrameSequence element in xmlKeyFrameSequences)
            {
                if (beat == element.StartBeat)
                {
                    pathState = PathState.Pause;
                    // The camera is snapped to the path's current active keyframe and its view
                    // rebuilt before the new sequence begins playing.
                    camera.Position = cameraPath.ActiveKeyFrame.Position;
                    camera.Right = cameraPath.ActiveKeyFrame.Right;
                    camera.Up = cameraPath.ActiveKeyFrame.Up;
                    camera.Look = cameraPath.ActiveKeyFrame.Look;
                    camera.BuildView(true);
                    cameraPath.PlayKeyFrameSequence(index);
                    pathState = PathState.Play;
                }
                index++;
            }
            // While the path is not paused, the camera copies the active keyframe, overwriting the
            // position and orientation that keyboard and gamepad input set above.
            cameraPath.Update(pathState, gameTime);
            if (pathState != PathState.Pause)
            {
                if (cameraPath.ActiveKeyFrame != null)
                {
                    camera.Position = cameraPath.ActiveKeyFrame.Position;
                    camera.Look = cameraPath.ActiveKeyFrame.Look;
                    camera.Right = cameraPath.ActiveKeyFrame.Right;
                    camera.Up = cameraPath.ActiveKeyFrame.Up;
                }
            }
            // Shakes run after the keyframe copy so their pitch is not overwritten, and the view
            // is rebuilt afterwards to include it.
            foreach (CameraShake cs in cameraShakeList)
            {
                cs.Update(gameTime, beatf);
                if (cs.Shaking)
                {
                    camera.Pitch(cs.Shake);
                }
            }
            camera.BuildView(true);
            // Layers, objects and posts update only inside their half-open beat windows. Ribbons
            // and emitters update every frame, and greetings, snakes and party pics update
            // whenever present.
            foreach (Layer element in layerList)
            {
                if (beat >= element.StartBeat && beat < element.EndBeat)
                {
                    element.Update(gameTime);
                }
            }
            foreach (Object3d element in Object3dList)
            {
                if (beat >= element.StartBeat && beat < element.EndBeat)
                {
                    element.Update(gameTime);
                }
            }
            foreach (Post element in postList)
            {
                 if (beat >= element.StartBeat && beat < element.EndBeat)
                {
                    element.Update(gameTime);
                }
            }
            foreach (Ribbon element in ribbonList)
            {
                element.Update(ref gameTime);
            }
            if(greetingsGrid.greetingCards.Count > 0)
            {
                greetingsGrid.Update(camera.Look, gameTime);
            }
            foreach (ParticleEmitter pe in particleEmitterList)
            {
                pe.Update(gameTime);
            }
            if (snakesAlive != null)
            {
                snakesAlive.Update(gameTime, beat);
            }
            if(partyPics != null)
            {
                partyPics.Update(gameTime);
            }
            // Every entry equal to the current beat flashes all ribbons white, so a beat listed
            // twice triggers two flashes.
            foreach (float i in RibbonFlashList)
            {
                if (beat == i)
                {
                    foreach (Ribbon ribbon in RibbonList)
                    {
                        ribbon.Flash(Color.White, 1, millisecondPerBeat, gameTime);
                    }
                }
            }
        }
        /// <summary>
        /// Must run each frame before Draw, which uses the compositeTexture produced here. Each
        /// pass saves the bound target and restores it afterwards, so the caller's target is
        /// current again on return. Each texture is taken with GetTexture only after its target has
        /// been unbound.
        /// </summary>
        public void Process(ref GameTime gameTime, ref SpriteBatch spriteBatch, float beat)
        {
            foreach (Layer l in layerList)
            {
                if (beat >= l.StartBeat && beat < l.EndBeat)
                {
                    l.Process(beat);
                }
            }
            RenderTarget previousSurface;
            previousSurface = graphicsDevice.GetRenderTarget(0);
            graphicsDevice.SetRenderTarget(0, skyRenderTarget);
            // Cleared to white with zero alpha so pixels the sky does not cover stay transparent
            // when blended into the composite.
            graphicsDevice.Clear(ClearOptions.Target, new Color(255,255,255,0), 1f, 0);
            {
                if (DrawSkybox)
                {
                    skySphereEffect.Parameters["ViewMatrix"].SetValue(camera.View);
                    skySphereEffect.Parameters["ProjectionMatrix"].SetValue(camera.Projection);
                    // Cull mode and depth writes are saved and restored around the sphere draw, so
                    // state set by its effect does not carry into the scene pass.
                    CullMode c = graphicsDevice.RenderState.CullMode;
                    bool d = graphicsDevice.RenderState.DepthBufferWriteEnable;
                    foreach (ModelMesh mesh in skySphere.Meshes)
                    {
                        mesh.Draw();
                    }
                    graphicsDevice.RenderState.CullMode = c;
                    graphicsDevice.RenderState.DepthBufferWriteEnable = d;
                }
                graphicsDevice.SetRenderTarget(0, previousSurface as RenderTarget2D);
                skyTexture = skyRenderTarget.GetTexture();
                previousSurface = graphicsDevice.GetRenderTarget(0);
                graphicsDevice.SetRenderTarget(0, sceneRenderTarget);
                // Only color is cleared; objects, greeting cards, emitters, ribbons, snakes and
                // party pics all draw into this one target.
                graphicsDevice.Clear(ClearOptions.Target, Color.TransparentBlack, 1f, 0);
                foreach (Object3d element in Object3dList)
                {
                    if (beat >= element.StartBeat && beat < element.EndBeat)
                        element.Draw(ref camera, ref gameTime);
                }
                if (greetingsGrid.greetingCards.Count > 0)
                {
                    greetingsGrid.Draw(camera.View, camera.Projection);
                }
                foreach (ParticleEmitter pe in particleEmitterList)
                {
                    pe.Draw(camera.View, camera.Projection);
                }
                // Culling is turned off so ribbons show from both sides; it is not restored here,
                // so it also applies to the snakes and party pics drawn after.
                graphicsDevice.RenderState.CullMode = CullMode.None;
                foreach (Ribbon element in ribbonList)
                {
                    if (beat >= element.StartBeat && beat < element.EndBeat)
                    {
                        element.Draw(ref world, camera.Projection, camera.View);
                    }
                }
                if (snakesAlive != null)
                {
                    snakesAlive.Draw(camera.View, camera.Projection);
                }
                if (partyPics != null)
                {
                    partyPics.Draw(camera.View, camera.Projection);
                }
                // Runs while the finished scene target is still bound, before it is released.
                lensFlare.CalculateOcclusion();
                graphicsDevice.SetRenderTarget(0, previousSurface as RenderTarget2D);
                sceneTexture = sceneRenderTarget.GetTexture();
                {
                    // Active posts chain in list order: each swaps the two targets, reads the
                    // previous result from one and writes into the other, and sceneTexture then
                    // points at its output. With two active posts, the first renders the original
                    // scene into the post target, and the second renders that result back into the
                    // scene target. The swapped fields carry over to the next frame.
                    foreach (Post element in postList)
                    {
                        if(beat >= element.StartBeat && beat < element.EndBeat)
                        {
                            previousSurface = graphicsDevice.GetRenderTarget(0);
                            (sceneRenderTarget, postRenderTarget) = (postRenderTarget, sceneRenderTarget);
                            graphicsDevice.SetRenderTarget(0, sceneRenderTarget);
                            graphicsDevice.Clear(ClearOptions.Target, new Color(255, 255, 255, 0), 1f, 0);
                            // A post without an effect still swaps and clears its target, so the
                            // scene texture it yields is blank.
                            if (element.Effect != null)
                            {
                                element.Effect.Draw(sceneTexture);
                            }
                            graphicsDevice.SetRenderTarget(0, previousSurface as RenderTarget2D);
                            sceneTexture = sceneRenderTarget.GetTexture();
                        }
                    }
                    if (megaParticles.ParticleAssets.Count > 0)
                    {
                        megaParticles.Process(ref spriteBatch, camera, MegaParticleDrawMode.composite);
                    }
                    // The composite is drawn back to front: sky, back layers, scene, mega
                    // particles, lens flare, front layers. Reordering these changes what covers
                    // what, and both color and depth are cleared first.
                    previousSurface = graphicsDevice.GetRenderTarget(0);
                    graphicsDevice.SetRenderTarget(0, compositeRenderTarget);
                    graphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.TransparentBlack, 1f, 0);
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                    spriteBatch.Draw(skyTexture, Vector2.Zero, Color.White);
                    spriteBatch.End();
                    foreach (Layer element in layerList)
                    {
                        if (beat >= element.StartBeat && beat < element.EndBeat && element.LayerPosition == LayerPosition.Back)
                        {
                            element.Draw(ref spriteBatch, ref gameTime, beat, true);
                        }
                    }
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                    spriteBatch.Draw(sceneTexture, Vector2.Zero, Color.White);
                    spriteBatch.End();
                    if (megaParticles.ParticleAssets.Count > 0)
                    {
                        megaParticles.Draw(ref spriteBatch, MegaParticleDrawMode.composite);
                    }
                    lensFlare.Draw(gameTime);
                    foreach (Layer element in layerList)
                    {
                        if (beat >= element.StartBeat && beat < element.EndBeat && element.LayerPosition == LayerPosition.Front)
                        {
                            element.Draw(ref spriteBatch, ref gameTime, beat, true);
                        }
                    }
                    graphicsDevice.SetRenderTarget(0, previousSurface as RenderTarget2D);
                    compositeTexture = compositeRenderTarget.GetTexture();
                }
            }
        }
        public void Draw(ref SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            // The alpha from Update, 0 to 255, becomes the tint alpha that fades the whole
            // composite; Process must have produced compositeTexture first.
            spriteBatch.Draw(compositeTexture, Vector2.Zero,new Color(255,255,255,(byte)alpha));
            spriteBatch.End();
        }
    }
}
