/*
 * Tests the camera module of the demo, using the simulated XNA layer's Xna.Time helper. It covers
 * building interpolated paths from key frames, and the beat-timed pipeline that turns key frame
 * sequences into paths of one frame per millisecond and steps through them. It also covers
 * keyboard and gamepad flight, the view and projection matrices, the mirrored camera for water
 * reflections, and a camera shake loaded through a demo's content manager. Most tests build their
 * own Camera or Path, but BuildView(true) writes the static Camera.ActiveCamera, which stays set
 * for later tests.
 */
using System.Collections.Generic;
using ElteRia;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests.ElteRia
{
    public class CameraTests
    {
        /// <summary>
        /// Compares with a tolerance of 1e-3 in length, because interpolated and normalised vectors
        /// carry float rounding, and the message prints both values when the check fails.
        /// </summary>
        static void AssertNear(Vector3 expected, Vector3 actual)
        {
            Assert.True((expected - actual).Length() < 1e-3f, "expected " + expected + ", got " + actual);
        }

        /// <summary>
        /// Every frame built here looks down Vector3.Forward with Vector3.Up as up, so only the
        /// positions differ between key frames in these tests.
        /// </summary>
        static XMLKeyFrame Frame(float x, float y, float z)
        {
            XMLKeyFrame frame = new XMLKeyFrame();
            frame.Position = new Vector3(x, y, z);
            frame.Look = Vector3.Forward;
            frame.Up = Vector3.Up;
            return frame;
        }

        [Fact]
        public void BuildPathLineStepsEvenlyFromKeyFrameToKeyFrame()
        {
            // Two key frames and 3 steps give 3 frames: the middle one sits halfway at x = 5 and
            // the last lands on the second key frame at x = 10.
            List<XMLKeyFrame> path = new Path().BuildPath(new List<XMLKeyFrame> { Frame(0, 0, 0), Frame(10, 0, 0) }, 3, InterpolationType.Line);

            Assert.Equal(3, path.Count);
            AssertNear(new Vector3(5, 0, 0), path[1].Position);
            AssertNear(new Vector3(10, 0, 0), path[2].Position);
            // Look is interpolated too; with both key frames facing forward, the middle frame
            // faces forward as well.
            AssertNear(Vector3.Forward, path[1].Look);
        }

        [Fact]
        public void BuildPathCubicPassesThroughEveryKeyFrame()
        {
            List<XMLKeyFrame> keys = new List<XMLKeyFrame> { Frame(0, 0, 0), Frame(10, 5, 0), Frame(20, 0, 10) };
            // Cubic interpolation with 5 steps for each of the 2 segments gives 10 frames. Each
            // segment starts and ends on its key frames, so the middle key frame shows up twice,
            // at index 4 (end of the first segment) and index 5 (start of the second).
            List<XMLKeyFrame> path = new Path().BuildPath(keys, 5, InterpolationType.Cubic);

            Assert.Equal(10, path.Count);
            AssertNear(keys[0].Position, path[0].Position);
            AssertNear(keys[1].Position, path[4].Position);
            AssertNear(keys[1].Position, path[5].Position);
            AssertNear(keys[2].Position, path[9].Position);
            // Right is derived from look and up, and Forward crossed with Up gives Right.
            AssertNear(Vector3.Right, path[2].Right);
            Assert.NotEqual(5f, path[2].Position.Y);
        }

        [Fact]
        public void LoadPipelineMakesAStepAMillisecondAndUpdatePlaysRewindsAndPauses()
        {
            XMLKeyFrameSequence first = new XMLKeyFrameSequence();
            first.StartBeat = 0;
            first.EndBeat = 2;
            first.XMLKeyFrameList.AddRange(new[] { Frame(0, 0, 0), Frame(10, 0, 0), Frame(20, 0, 0) });
            XMLKeyFrameSequence second = new XMLKeyFrameSequence();
            second.StartBeat = 2;
            second.EndBeat = 3;
            second.XMLKeyFrameList.AddRange(new[] { Frame(0, 0, 0), Frame(0, 10, 0) });
            Path path = new Path();

            // At 120 beats a minute a beat lasts 500 ms. The first sequence spans beats 0 to 2,
            // which is 1000 ms and 1000 frames. The second spans one beat, which is 500 frames.
            path.LoadPipeline(new List<XMLKeyFrameSequence> { first, second }, 120);

            Assert.Equal(2, path.PathList.Count);
            Assert.Equal(1000, path.PathList[0].Count);
            Assert.Equal(500, path.PathList[1].Count);
            // Playing with 0.1 s elapsed advances 100 steps, one per millisecond, and
            // ActiveKeyFrame is the same object as the current path's frame at PathIndex.
            path.Update(PathState.Play, Xna.Time(0.1, 0.1));
            Assert.Equal(100, path.PathIndex);
            Assert.Same(path.PathList[0][100], path.ActiveKeyFrame);
            // Pause leaves the index where it is, even though 0.1 s passed.
            path.Update(PathState.Pause, Xna.Time(0.2, 0.1));
            Assert.Equal(100, path.PathIndex);
            // Playing 2 s more would run past the end, so the index stops at 999, the last frame
            // of the 1000-frame path.
            path.Update(PathState.Play, Xna.Time(2.2, 2));
            Assert.Equal(999, path.PathIndex);
            // Rewind steps back by the elapsed milliseconds: 999 - 300 = 699. A further 1 s of
            // rewind stops at 0 instead of going negative.
            path.Update(PathState.Rewind, Xna.Time(2.5, 0.3));
            Assert.Equal(699, path.PathIndex);
            path.Update(PathState.Rewind, Xna.Time(3.5, 1));
            Assert.Equal(0, path.PathIndex);

            // Switching to sequence 1 puts the camera on that path's first frame, at the origin. A
            // Path with nothing loaded has no active frame.
            path.PlayKeyFrameSequence(1);
            AssertNear(Vector3.Zero, path.ActiveKeyFrame.Position);
            Assert.Null(new Path().ActiveKeyFrame);
        }

        [Fact]
        public void KeyboardWalksStrafesAndFliesTheCamera()
        {
            Camera camera = new Camera();
            // Holding W for 0.5 s moves 120 units along -Z, so walking speed is 240 units a
            // second.
            camera.UpdateKeyBoard(new KeyboardState(Keys.W), Xna.Time(1, 0.5));
            AssertNear(new Vector3(0, 0, -120), camera.Position);
            // With LeftShift held, S (back), A (left) and PageUp (up) each move 360 units in 0.5
            // s, three times the walking rate. z goes from -120 to 240, x to -360 and y to 360.
            camera.UpdateKeyBoard(new KeyboardState(Keys.LeftShift, Keys.S, Keys.A, Keys.PageUp), Xna.Time(1.5, 0.5));
            AssertNear(new Vector3(-360, 360, 240), camera.Position);
        }

        [Fact]
        public void GamePadMovesAndTurnsTheCamera()
        {
            Camera camera = new Camera();
            // In 0.5 s, left stick Y = 1 moves 120 forward, X = 0.5 moves 60 right, and the held
            // left shoulder lifts the camera 120.
            camera.UpdateGamePad(new GamePadState(new Vector2(0.5f, 1), Vector2.Zero, 0, 0, Buttons.LeftShoulder), Xna.Time(1, 0.5));
            AssertNear(new Vector3(60, 120, -120), camera.Position);

            // Full right stick X for 0.5 s sets yawAngle to -0.5, and the look turns toward +X.
            camera.UpdateGamePad(new GamePadState(Vector2.Zero, new Vector2(1, 0), 0, 0), Xna.Time(1.5, 0.5));
            Assert.Equal(-0.5f, camera.yawAngle);
            Assert.True(camera.Look.X > 0.4f);
        }

        [Fact]
        public void BuildViewLooksAlongLookFromThePlaceAndCanBecomeActive()
        {
            Camera camera = new Camera();
            camera.SetLens(MathHelper.PiOver4, 4f / 3f, 1, 1000);
            // The look passed in is (0, 0, -5), and the asserts show it is normalised to Forward;
            // right then follows from look and up.
            camera.Place(new Vector3(0, 0, 10), new Vector3(0, 0, -5), Vector3.Up);
            camera.BuildView(true);

            AssertNear(Vector3.Forward, camera.Look);
            AssertNear(Vector3.Right, camera.Right);
            // The view matches CreateLookAt toward the point one unit along the look from the
            // position, and ViewProj is View times Projection in that order.
            Assert.Equal(Matrix.CreateLookAt(new Vector3(0, 0, 10), new Vector3(0, 0, 9), Vector3.Up), camera.View);
            Assert.Equal(camera.View * camera.Projection, camera.ViewProj);
            Assert.Same(camera, Camera.ActiveCamera);

            // The asserted transform is what a camera at (0, 10, 0) looking along (0, -1, -1)
            // gives. (0, 0, -10) lies on that ray, √200 ≈ 14.14 units ahead, so it maps straight
            // ahead to depth -200/√200.
            camera.LookAt(new Vector3(0, 10, 0), new Vector3(0, -1, -1));
            camera.BuildView(false);
            AssertNear(new Vector3(0, 0, -200f / (float)System.Math.Sqrt(200)), Vector3.Transform(new Vector3(0, 0, -10), camera.View));
        }

        [Fact]
        public void TheReflectionMirrorsTheCameraInTheWater()
        {
            Camera camera = new Camera();
            camera.Place(new Vector3(1, 10, 2), Vector3.Normalize(new Vector3(0, -0.5f, -1)), Vector3.Up);
            camera.BuildView(false);

            // Mirroring the eye at height 10 in water at height 2 puts it at 2 - (10 - 2) = -6.
            // Inverting the reflection view recovers that eye position.
            AssertNear(new Vector3(1, -6, 2), Matrix.Invert(camera.ReflectionView(2)).Translation);
            // The mirrored look flips Y, so (0, -0.5, -1) becomes (0, 0.5, -1), and a point one
            // unit along it from the mirrored eye maps to Forward in view space.
            AssertNear(Vector3.Forward, Vector3.Transform(new Vector3(1, -6, 2) + Vector3.Normalize(new Vector3(0, 0.5f, -1)), camera.ReflectionView(2)));
            // ReflectionCamera returns a separate camera that looks upward, and the original keeps
            // its position and downward look.
            Camera reflection = camera.ReflectionCamera(2);
            AssertNear(new Vector3(1, -6, 2), reflection.Position);
            Assert.True(reflection.Look.Y > 0);
            Assert.True(camera.Look.Y < 0);
            AssertNear(new Vector3(1, 10, 2), camera.Position);
        }

        [Fact]
        public void CameraShakeShakesFromItsBeatAndSettles()
        {
            // The shake asset supplies StartBeat 4 and Amplitude 0.05. Update takes the game time
            // and the current beat.
            Demo demo = Xna.CreateDemo();
            CameraShake shake = demo.Content.Load<CameraShake>(@"Shakes\shake");
            Assert.Equal(4, shake.StartBeat);
            Assert.Equal(0.05f, shake.Amplitude);

            // Beat 3.5 comes before the start beat, so nothing shakes.
            shake.Update(Xna.Time(1, 0.1), 3.5f);
            Assert.False(shake.Shaking);
            shake.Update(Xna.Time(2, 0.1), 4.25f);
            Assert.True(shake.Shaking);
            Assert.Same(shake, CameraShake.ActiveCameraShake);
            // A quarter beat after the start, Shake equals the amplitude times the sine of five
            // times the beats since the start, and the shake becomes the static active one.
            Assert.Equal((float)System.Math.Sin(0.25 * 5) * 0.05f, shake.Shake, 5);
            // At beat 7 the shake is still running, but the amplitude has already dropped below
            // its loaded 0.05.
            shake.Update(Xna.Time(3.5, 0.1), 7);
            Assert.True(shake.Shaking);
            Assert.True(shake.Amplitude < 0.05f);

            // At 4 + π/5 beats the sine's argument is π, where the sine is zero, and the test
            // expects the shake to have stopped with Shake reading 0.
            shake.Update(Xna.Time(3.6, 0.1), 4 + MathHelper.Pi / 5);
            Assert.False(shake.Shaking);
            Assert.Equal(0, shake.Shake);
        }
    }
}
