/*
 * Checks the scene elements against the trace of their draw calls: the greetings grid with its
 * cards and particles, the snakes with their exploding particles, ribbons flashing on listed
 * beats, back and front layers, the lens flare, a ring of party pictures and the mega particles
 * composite. Where the trace can't show a state, the tests read internals instead: a private
 * particle system through reflection, or the BasicEffect of the cube model, whose World and
 * DiffuseColor show what was drawn last.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ElteRia;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Tests.ElteRia
{
    public class SceneElementTests
    {
        /// <summary>
        /// Particle draws end with their point count, so each assert appends the count and the
        /// target.
        /// </summary>
        const string Points = "draw Shaders\\ParticleSystem\\particle/Particles PointList x";
        const string Quad = "draw BasicEffect/BasicEffect TriangleStrip x2 -> backbuffer";
        const string Cube = "draw BasicEffect/BasicEffect TriangleList x1 -> backbuffer";

        /// <summary>
        /// Builds a 2 by 2 card in the z = 0 plane centred on x, with corners in the order top
        /// left, top right, bottom left, bottom right, sharing the particle effect and texture.
        /// </summary>
        static GreetingsCard Card(Demo demo, float x, BasicEffect effect)
        {
            Effect particle = demo.Content.Load<Effect>(@"Shaders\ParticleSystem\particle");
            Texture2D particleTexture = demo.Content.Load<Texture2D>(@"Textures\ParticleSystem\particle");
            return new GreetingsCard(demo.GraphicsDevice, new Vector3(x - 1, 1, 0), new Vector3(x + 1, 1, 0), new Vector3(x - 1, -1, 0), new Vector3(x + 1, -1, 0),
                effect, demo.Content.Load<Texture2D>(@"Textures\Greetings\card"), particle, particleTexture);
        }

        [Fact]
        public void GreetingsGridDrawsItsLinesCardsEmittersAndParticlesBackToFront()
        {
            Demo demo = Xna.CreateDemo();
            GreetingsGrid grid = new GreetingsGrid(demo.GraphicsDevice, demo.Content, demo.Content.Load<Texture2D>(@"Textures\ParticleSystem\particle"));
            Matrix view = Matrix.Identity, projection = Matrix.CreatePerspectiveFieldOfView(1, 1, 1, 10000);
            // An empty grid draws 243 lines and then its 729 particle points.
            Assert.Equal(new[] { "draw Shaders\\Line\\line/Lines LineList x243 -> backbuffer", Points + "729 -> backbuffer" }, Xna.Trace(() => grid.Draw(view, projection)));

            BasicEffect effect = new BasicEffect(demo.GraphicsDevice, null);
            GreetingsCard left = Card(demo, -500, effect), right = Card(demo, 500, effect);
            grid.greetingCards.Add(left);
            grid.greetingCards.Add(right);
            // Update sorts the cards back to front along the given view direction. Facing +X, the
            // card at x = 500 is farther away and comes first; facing -X, the order flips.
            grid.Update(Vector3.Right, Xna.Time(1, 0.5));
            Assert.Equal(new[] { right, left }, grid.greetingCards);
            grid.Update(new Vector3(-1, 0, 0), Xna.Time(1.1, 0.1));
            Assert.Equal(new[] { left, right }, grid.greetingCards);

            // With two cards the order is: the lines, four 36-point emitter draws (two per card),
            // the two card quads, and the grid's 729 points last.
            Assert.Equal(new[]
            {
                "draw Shaders\\Line\\line/Lines LineList x243 -> backbuffer",
                Points + "36 -> backbuffer", Points + "36 -> backbuffer", Points + "36 -> backbuffer", Points + "36 -> backbuffer",
                Quad, Quad, Points + "729 -> backbuffer",
            }, Xna.Trace(() => grid.Draw(view, projection)));
            // A card's Position is the centre of its four corners.
            Assert.Equal(new Vector3(500, 1, 0), right.Position);
        }

        [Fact]
        public void SnakesMoveAndTheirParticlesExplodeOnTheExplodeBeat()
        {
            Demo demo = Xna.CreateDemo();
            SnakesAlive snakes = new SnakesAlive(demo.GraphicsDevice, demo.Content, 2);
            snakes.ExplodeBeat = 5;
            // The particle list is read from the private particleSystem field, so its positions
            // can be compared before and after the explode beat.
            List<Particle> particles = ((ParticleSystem)typeof(SnakesAlive).GetField("particleSystem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(snakes)).particles;
            // The cube model's effect is shared by every drawn segment, so after a draw its World
            // holds the last segment's placement.
            BasicEffect cube = (BasicEffect)demo.Content.Load<Model>(@"Models\Ribbon\cube").Meshes[0].Effects[0];
            Vector3 before = particles[0].position;

            // 120 frames at 60 a second, all at beat 3, before the explode beat.
            for (int frame = 1; frame <= 120; frame++)
                snakes.Update(Xna.Time(frame / 60.0, 1 / 60.0), 3);
            string[] trace = Xna.Trace(() => snakes.Draw(Matrix.Identity, Matrix.Identity));
            // 241 trace lines: 240 cube draws, then the 1500 particle points as the last draw.
            Assert.Equal(241, trace.Length);
            Assert.Equal(Points + "1500 -> backbuffer", trace[240]);
            Vector3 tail = cube.World.Translation;
            // One more frame moves the last drawn segment, but the particles keep their start
            // positions until the explode beat.
            snakes.Update(Xna.Time(121 / 60.0, 1 / 60.0), 4);
            snakes.Draw(Matrix.Identity, Matrix.Identity);
            Assert.NotEqual(tail, cube.World.Translation);
            Assert.Equal(before, particles[0].position);

            // On beat 5 every particle gets a speed between 199 and 300, pointing outward along
            // its start position. In 0.1 s even the slowest moves at least 19.9 units farther out,
            // hence the check of 19.
            snakes.Update(Xna.Time(2.1, 0.1), 5);

            Assert.All(particles, p => Assert.InRange(p.velocity.Length(), 199, 300));
            Assert.True(particles[0].position.Length() > before.Length() + 19);
            Assert.True(Vector3.Dot(Vector3.Normalize(particles[0].velocity), Vector3.Normalize(before)) > 0.999f);
        }

        [Fact]
        public void RibbonsFlashOnTheBeatsOfTheFlashList()
        {
            Demo demo = Xna.CreateDemo();
            Object3dManager scene = demo.NewScene(0, 8, @"Paths\scene1");
            Ribbon ribbon = new Ribbon(1, Color.Blue, Color.Blue, Vector3.Zero, 10, 100, 5, 20, Vector3.One, Vector3.Right);
            ribbon.Load(demo.Content);
            scene.RibbonList.Add(ribbon);
            // Beat 2 is put in the flash list before Load.
            scene.RibbonFlashList.Add(2);
            scene.Load(demo.Content, 500);
            BasicEffect cube = (BasicEffect)demo.Content.Load<Model>(@"Models\Ribbon\cube").Meshes[0].Effects[0];
            Matrix world = Matrix.Identity;

            // Beats 1 and 3 leave the ribbon blue (0, 0, 1). On beat 2 the cube draws white,
            // Vector3.One.
            float[] beats = { 1, 2, 3 };
            Vector3[] colors = new Vector3[3];
            for (int i = 0; i < 3; i++)
            {
                GameTime time = Xna.Time(i * 0.5, 0.5);
                scene.Update(ref time, beats[i], beats[i]);
                ribbon.Draw(ref world, Matrix.Identity, Matrix.Identity);
                colors[i] = cube.DiffuseColor;
            }

            Assert.Equal(new[] { new Vector3(0, 0, 1), Vector3.One, new Vector3(0, 0, 1) }, colors);
        }

        [Fact]
        public void LayersAreDrawnBehindAndInFrontOfTheSceneInTheirBeats()
        {
            Demo demo = Xna.CreateDemo();
            Object3dManager scene = demo.NewScene(0, 8, @"Paths\scene1");
            // The front title layer is active for beats 2 to 6, and the back stars layer for beats
            // 0 to 8.
            scene.LayerList.Add(new Layer(demo.Content.Load<Texture2D>(@"Textures\Layers\title"), Vector2.Zero, Vector2.Zero, 2, 6, LayerPosition.Front));
            scene.LayerList.Add(new Layer(demo.Content.Load<Texture2D>(@"Textures\Layers\stars"), Vector2.Zero, new Vector2(1, 1), 0, 8, LayerPosition.Back));
            scene.Load(demo.Content, 500);
            SpriteBatch spriteBatch = new SpriteBatch(demo.GraphicsDevice);
            GameTime time = Xna.Time(1, 0.1);

            // At beat 3 both layers are live. At beat 6 the title is no longer drawn, so its end
            // beat is excluded.
            string[] during = Xna.Trace(() => scene.Process(ref time, ref spriteBatch, 3));
            string[] after = Xna.Trace(() => scene.Process(ref time, ref spriteBatch, 6));

            // Keeps only each sprite draw's source, the text after " with ".
            string[] composite = during.Where(l => l.StartsWith("draw SpriteBatch")).Select(l => l.Substring(l.IndexOf(" with ") + 6)).ToArray();
            Assert.Equal(4, composite.Length);
            // The composite order is: a render target, the back layer, a render target again, then
            // the front layer.
            Assert.StartsWith("RenderTarget2D#", composite[0]);
            Assert.Equal("Textures\\Layers\\stars", composite[1]);
            Assert.StartsWith("RenderTarget2D#", composite[2]);
            Assert.Equal("Textures\\Layers\\title", composite[3]);
            Assert.Equal(3, after.Count(l => l.StartsWith("draw SpriteBatch")));
        }

        [Fact]
        public void LensFlareShowsOnlyWhenTheLightIsOnScreen()
        {
            Demo demo = Xna.CreateDemo();
            LensFlare flare = new LensFlare(demo);
            flare.LoadContent();
            flare.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 4f / 3f, 1, 1000);

            // Looking from the origin toward -LightDirection faces the light. After each change of
            // View, CalculateOcclusion runs before Draw.
            flare.View = Matrix.CreateLookAt(Vector3.Zero, -flare.LightDirection, Vector3.Up);
            flare.CalculateOcclusion();
            string[] facing = Xna.Trace(() => flare.Draw(Xna.Time(1, 0.1)));
            flare.View = Matrix.CreateLookAt(Vector3.Zero, flare.LightDirection, Vector3.Up);
            flare.CalculateOcclusion();
            string[] away = Xna.Trace(() => flare.Draw(Xna.Time(1, 0.1)));

            // Facing the light gives a glow and four flare sprites; facing away draws nothing.
            Assert.Equal(new[] { "glow", "flare1", "flare2", "flare3", "flare2" }.Select(t => "draw SpriteBatch/SpriteBatch TriangleStrip x2 -> backbuffer with Textures\\LensFlare\\" + t), facing);
            Assert.Empty(away);
        }

        [Fact]
        public void PartyPicsStandInATurningRing()
        {
            Demo demo = Xna.CreateDemo();
            BasicEffect effect = new BasicEffect(demo.GraphicsDevice, null);
            PartyPics pics = new PartyPics(demo.GraphicsDevice, demo.Content, effect, new List<string> { @"Textures\PartyPics\party1", @"Textures\PartyPics\party3" }, 100);
            Matrix view = Matrix.CreateLookAt(new Vector3(0, 0, 300), Vector3.Zero, Vector3.Up);

            // After 2 s the asserted turn is 0.6 radians about Y, folded into the effect's View.
            // The effect is left holding the texture of the last picture drawn, party3.
            pics.Update(Xna.Time(2, 2));
            string[] trace = Xna.Trace(() => pics.Draw(view, Matrix.Identity));

            Assert.Equal(new[] { Quad, Quad }, trace);
            Assert.Same(demo.Content.Load<Texture2D>(@"Textures\PartyPics\party3"), effect.Texture);
            Assert.Equal(Matrix.CreateRotationY(0.6f) * view, effect.View);
        }

        [Fact]
        public void MegaParticlesCompositeTheBlurredParticlesOverTheModels()
        {
            Demo demo = Xna.CreateDemo();
            MegaParticles mega = new MegaParticles(demo.GraphicsDevice);
            SpriteBatch spriteBatch = new SpriteBatch(demo.GraphicsDevice);
            Camera camera = new Camera();
            // With no model or particle assets added, Process draws nothing.
            Assert.Empty(Xna.Trace(() => mega.Process(ref spriteBatch, camera, MegaParticleDrawMode.composite)));

            mega.ModelAssets.Add(@"Models\MegaParticles\model");
            mega.ParticleAssets.Add(@"Models\MegaParticles\particles");
            mega.Load(demo.Content);
            string[] process = Xna.Trace(() => mega.Process(ref spriteBatch, camera, MegaParticleDrawMode.composite));
            string[] draw = Xna.Trace(() => mega.Draw(ref spriteBatch, MegaParticleDrawMode.composite));

            // Process draws three BasicEffect passes, a radial blur, a Gaussian blur and two
            // sprite draws. Draw then puts one render target onto the back buffer.
            Assert.Equal(new[] { "BasicEffect", "BasicEffect", "BasicEffect", "Effects\\RadialBlur", "Effects\\GaussianBlur", "SpriteBatch", "SpriteBatch" },
                process.Select(l => l.Split(' ', '/')[1]));
            Assert.Single(draw);
            Assert.Contains("-> backbuffer with RenderTarget2D#", draw[0]);
            // the composite shows what the Gaussian pass drew
            Assert.EndsWith(" with " + process[4].Split(" -> ")[1].Split(" with ")[0], process[6]);
        }
    }
}
