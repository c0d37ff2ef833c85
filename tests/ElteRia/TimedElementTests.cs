/*
 * Checks the beat-timed elements loaded from content: post effects that fade their amounts in and
 * out over their beats, a plain post without an effect, 3D objects that turn and move, and the
 * Timing windows that decide when a scene is active. Posts and objects take the game time, while
 * the scene checks take a beat number.
 */
using ElteRia;
using GraphiXNA.Effect2D;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Tests.ElteRia
{
    public class TimedElementTests
    {
        [Fact]
        public void RadialPostFadesItsAmountInAndOutOverItsBeats()
        {
            Demo demo = Xna.CreateDemo();
            // The radial asset gives beats 2 to 6, a BlurStart of 1 and a centred blur.
            PostRadial post = demo.Content.Load<PostRadial>(@"Posts\radial");
            RadialBlur blur = (RadialBlur)post.Effect;
            Assert.Equal(2, post.StartBeat);
            Assert.Equal(6, post.EndBeat);
            Assert.Equal(1, blur.BlurStart);
            Assert.Equal(new Vector2(0.5f, 0.5f), blur.Center);

            // 500 ms a beat: a 0.5 s fade in to -0.2, out from 1.5 s after the start
            float[] amounts = new float[5];
            double[] times = { 10, 10.25, 11, 11.75, 12 };
            for (int i = 0; i < times.Length; i++)
            {
                post.Update(Xna.Time(times[i], 0.25));
                amounts[i] = blur.Amount;
            }
            // The float comparer allows for rounding in the faded amounts. The last sample at 12 s
            // has faded back to 0.
            Assert.Equal(new[] { -0.1f, -0.2f, -0.2f, -0.1f, 0f }, amounts, new FloatComparer());
        }

        [Fact]
        public void PixelateAndHeatHazePostsLoadTheirValuesAndFadeThem()
        {
            Demo demo = Xna.CreateDemo();
            PostPixelate pixelate = demo.Content.Load<PostPixelate>(@"Posts\pixelate");
            PostHeatHaze haze = demo.Content.Load<PostHeatHaze>(@"Posts\heathaze");
            Pixelate pixels = (Pixelate)pixelate.Effect;
            HeatHaze heat = (HeatHaze)haze.Effect;
            // The loaded values: a 0.05 black edge, 60 pixels, and a heat mask that is the same
            // texture the content manager returns.
            Assert.Equal(0.05f, pixels.EdgeWidth);
            Assert.Equal(Vector3.Zero, pixels.EdgeColor);
            Assert.Equal(60, pixelate.NumberOfPixels);
            Assert.Same(demo.Content.Load<Texture2D>(@"Textures\HeatHaze\mask"), heat.HeatMask);

            // One second in, the pixel count reads 30 of its 60 and the haze bias 0.05, both part
            // way through their fades.
            pixelate.Update(Xna.Time(1, 0.25));
            haze.Update(Xna.Time(1, 0.25));
            Assert.Equal(30, pixels.NumberOfPixels, 3);
            Assert.Equal(0.05f, heat.BiasY, 3);

            pixelate.FadeInBeats = 0;
            // With no fade-in beats and a reload, the first update already shows all 60 pixels.
            pixelate.Load(500, 60);
            pixelate.Update(Xna.Time(1.1, 0.1));
            Assert.Equal(60, pixels.NumberOfPixels);
        }

        [Fact]
        public void PlainPostReadsItsBeatsAndHasNoEffect()
        {
            // A plain Post loads its beats and fade from the asset but carries no effect.
            Post post = Xna.Load<Post>(Xna.CreateDevice(), "post");
            Assert.Equal(1, post.StartBeat);
            Assert.Equal(3, post.EndBeat);
            Assert.Equal(0.5f, post.FadeInBeats);
            Assert.Null(post.Effect);
        }

        [Fact]
        public void Object3dTurnsMovesAndDrawsItsModelWithItsTexture()
        {
            Demo demo = Xna.CreateDemo();
            // The torus loads a tag, a rotation and a texture. The sphere has no texture, and its
            // effect's texture stays null.
            Object3d torus = demo.Content.Load<Object3d>(@"Objects\torus");
            Object3d sphere = demo.Content.Load<Object3d>(@"Objects\sphere");
            Assert.Equal("torus", torus.Tag);
            Assert.Equal(new Vector3(0, 45, 0), torus.Rotation);
            Assert.Same(demo.Content.Load<Texture2D>(@"Textures\Objects\metal"), torus.Texture);
            Assert.Null(sphere.Texture);

            Camera camera = new Camera();
            camera.SetLens(1, 1, 1, 100);
            // Both objects update at 1 s and then at 3 s before drawing with the camera's
            // projection. Each draw is one trace line.
            GameTime time = Xna.Time(3, 1);
            string[] trace = Xna.Trace(() =>
            {
                torus.Update(Xna.Time(1, 1));
                sphere.Update(Xna.Time(1, 1));
                torus.Update(time);
                sphere.Update(time);
                torus.Draw(ref camera, ref time);
                sphere.Draw(ref camera, ref time);
            });

            Assert.Equal(2, trace.Length);
            BasicEffect torusEffect = (BasicEffect)torus.Model.Meshes[0].Effects[0];
            BasicEffect sphereEffect = (BasicEffect)sphere.Model.Meshes[0].Effects[0];
            Assert.Same(torus.Texture, torusEffect.Texture);
            Assert.Null(sphereEffect.Texture);
            Assert.Equal(camera.Projection, torusEffect.Projection);
            // After those updates the torus world maps the unit X point to (0, 0, -20), and the
            // sphere sits at (0, 20, -200), so turning and moving both reach the model's effect.
            Assert.True((new Vector3(0, 0, -20) - Vector3.Transform(Vector3.Right, torusEffect.World)).Length() < 1e-3f);
            Assert.True((new Vector3(0, 20, -200) - sphereEffect.World.Translation).Length() < 1e-3f);
        }

        [Fact]
        public void TimingFadesAndTheSceneIsActiveInTheTimingOfTheBeat()
        {
            // The asserted rates match 255 spread over 2 beats at 500 ms (255 a second) and over 4
            // beats (2 s, so 127.5 a second).
            Timing timing = new Timing(8, 8, 16, 2, 4, 500);
            Assert.Equal(255, timing.FadeInIncrement);
            Assert.Equal(127.5f, timing.FadeOutDecrement);
            Assert.Equal(2, timing.FadeOutBegin);

            Demo demo = Xna.CreateDemo();
            Object3dManager scene = demo.NewScene(0, 4, @"Paths\scene1");
            // NewScene already holds the timing at index 0, for beats 0 to 4, and this one becomes
            // index 1, for beats 8 to 12.
            scene.TimingList.Add(new Timing(0, 8, 12, 1, 1, 500));
            scene.Object3dList.Add(demo.Content.Load<Object3d>(@"Objects\torus"));

            // IsActive selects the timing that holds the beat: beat 9 picks index 1 and beat 0
            // goes back to index 0. Beats 4 and 12 fall outside both, so end beats are excluded.
            Assert.True(scene.IsActive(9));
            Assert.Same(scene.TimingList[1], scene.CurrentTiming);
            Assert.True(scene.IsActive(0));
            Assert.Equal(0, scene.timingIndex);
            Assert.False(scene.IsActive(4));
            Assert.False(scene.IsActive(12));
            // Lookup by Tag returns the matching object, or null when no object has that tag.
            Assert.Same(scene.Object3dList[0], scene.Object3dFromTag("torus"));
            Assert.Null(scene.Object3dFromTag("teapot"));
        }

        /// <summary>
        /// GetHashCode returns 0 for every value, so floats that count as equal within 1e-4 never
        /// land in different hash buckets.
        /// </summary>
        class FloatComparer : System.Collections.Generic.IEqualityComparer<float>
        {
            public bool Equals(float a, float b) { return System.Math.Abs(a - b) < 1e-4f; }
            public int GetHashCode(float f) { return 0; }
        }
    }
}
