/*
 * Runs the whole demo on the simulated XNA layer and checks the traced draw calls, the exit on
 * Escape or a pad's Back button, and the frame counter. Keyboard and gamepad input is held in
 * static simulated state, so the exit test restores both in a finally block and later runs see no
 * pressed keys.
 */
using System.Linq;
using ElteRia;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests.ElteRia
{
    public class DemoTests
    {
        [Fact]
        public void TheDemoPlaysBothScenesAndExitsAfterTheLastBeat()
        {
            // Xna.Output collects the lines written while the demo runs. Each line names the
            // effect and technique, the primitive type and count, the target after " -> " and the
            // source after " with ".
            string[] output = Xna.Output(() => new Demo().Run());

            // 16 beats at 120 beats a minute: 8 s, 480 frames of one scene each
            Assert.Equal(480, output.Count(l => l.StartsWith("draw SpriteBatch/SpriteBatch TriangleStrip x2 -> backbuffer")));
            Assert.Contains(output, l => l.StartsWith("draw Effects\\RadialBlur/"));
            Assert.Contains(output, l => l.StartsWith("draw Effects\\Pixelate/"));
            Assert.Contains(output, l => l.StartsWith("draw Effects\\HeatHaze/"));
            // each post effect reads one render target and draws into another
            Assert.All(output.Where(l => l.StartsWith("draw Effects\\")), l => Assert.NotEqual(l.Split(" -> ")[1].Split(" with ")[0], l.Split(" with ")[1]));
            Assert.Contains(output, l => l.StartsWith("draw Shaders\\Line\\line/"));
            Assert.Contains(output, l => l.EndsWith(" with Textures\\LensFlare\\glow"));
            Assert.Contains(output, l => l.StartsWith("ElteRia ") && l.EndsWith(" fps"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void EscapeOrThePadsBackExitsTheDemo(bool keyboard)
        {
            if (keyboard)
                Keyboard.SimulatedState = new KeyboardState(Keys.Escape);
            else
                GamePad.SimulatedStates[0] = new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.Back);
            try
            {
                // With the exit input held from the start, the run ends before it draws or writes
                // any traced call.
                Assert.Empty(Xna.Trace(() => new Demo().Run()));
            }
            finally
            {
                Keyboard.SimulatedState = new KeyboardState();
                GamePad.SimulatedStates[0] = new GamePadState();
            }
        }

        [Fact]
        public void FpsCountsTheFramesDrawnEachSecondOfRealTime()
        {
            Demo demo = Xna.CreateDemo();
            FPS fps = new FPS(demo);
            // Elapsed real time comes from GameTime's second argument. Four draws of 0.25 s reach
            // one second but FrameRate still reads 0. The fifth draw publishes the count, and
            // FrameRate reads 4.
            for (int i = 0; i < 4; i++)
                fps.Draw(new GameTime(System.TimeSpan.Zero, System.TimeSpan.FromSeconds(0.25), System.TimeSpan.Zero, System.TimeSpan.Zero));
            Assert.Equal(0, fps.FrameRate);

            fps.Draw(new GameTime(System.TimeSpan.Zero, System.TimeSpan.FromSeconds(0.25), System.TimeSpan.Zero, System.TimeSpan.Zero));
            Assert.Equal(4, fps.FrameRate);
        }
    }
}
