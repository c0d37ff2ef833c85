/*
 * Tests the GraphiXNA 2D post effects. Each effect must draw a texture straight to the back buffer
 * and also through a DrawTarget back into that target, and one parameter it sets is read back from
 * the shared Effect that ResourceManager holds for the device. Further tests cover HeatHaze's
 * time, property defaults read back from the effects, the Gaussian weight fill and GaussianBlur
 * refilling its weights.
 */
using System;
using System.Collections.Generic;
using GraphiXNA;
using GraphiXNA.Effect2D;
using GraphiXNA.MathHelpers;
using GraphiXNA.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Tests.GraphiXNA
{
    public class Effect2DTests
    {
        // effect, the asset and technique its draw must use, and a parameter with the value that was set on it
        public static IEnumerable<object[]> Effects()
        {
            // Asset and parameter names need not match the class or property: Emboss uses
            // Embossed, Noise uses Perturb, and PoissonBlur's Amount lands in DiscRadius. The
            // blurs write ScreenSize as the device's 800 by 600.
            yield return Case(d => new AverageBlur(d), "AverageBlur", "AverageBlur", "ScreenSize", new Vector2(800, 600));
            yield return Case(d => new ContrastAdjust(d) { Contrast = 2 }, "ContrastAdjust", "ContrastAdjust", "Contrast", 2f);
            yield return Case(d => new Emboss(d) { Amount = 3 }, "Embossed", "Embossed", "Amount", 3f);
            // GaussianBlur uses the Horizontal technique unless Direction picks Vertical.
            yield return Case(d => new GaussianBlur(d) { BlurTheta = 2 }, "GaussianBlur", "Horizontal", "ScreenSize", new Vector2(800, 600));
            yield return Case(d => new GaussianBlur(d) { Direction = GaussianBlur.GaussianDirection.Vertical }, "GaussianBlur", "Vertical", "ScreenSize", new Vector2(800, 600));
            yield return Case(d => new Gloom(d) { GloomThreshold = 0.5f }, "Gloom", "Gloom", "GloomThreshold", 0.5f);
            yield return Case(d => new HeatHaze(d) { BiasY = 0.3f }, "HeatHaze", "HeatHaze", "BiasY", 0.3f);
            // Monochrome sets no parameter, and a null name skips the read-back.
            yield return Case(d => new Monochrome(d), "Monochrome", "Monochrome", null, null);
            yield return Case(d => new Noise(d) { NoiseScale = 4 }, "Perturb", "Perturb", "NoiseScale", 4f);
            yield return Case(d => new Pinch(d) { Center = new Vector2(0.2f, 0.3f) }, "Pinch", "Pinch", "Center", new Vector2(0.2f, 0.3f));
            yield return Case(d => new PoissonBlur(d) { Amount = 0.9f }, "GrowablePoissonDisc", "GrowablePoissonDisc", "DiscRadius", 0.9f);
            yield return Case(d => new Ripple(d) { Intensity = 0.2f }, "Ripple", "Ripple", "Intensity", 0.2f);
            yield return Case(d => new Sharpen(d) { Width = 0.01f }, "Sharpen", "Sharpen", "Width", 0.01f);
            yield return Case(d => new ToneMapping(d) { FogColor = new Vector3(1, 0, 0) }, "ToneMapping", "ToneMapping", "FogColor", new Vector3(1, 0, 0));
            yield return Case(d => new RadialBlur(d) { BlurStart = 0.5f }, "RadialBlur", "RadialBlur", "BlurStart", 0.5f);
            yield return Case(d => new Pixelate(d) { EdgeColor = new Vector3(0, 1, 0) }, "Pixelate", "Pixelate", "EdgeColor", new Vector3(0, 1, 0));
        }

        /// <summary>
        /// Rows hold a factory rather than an effect, so each test run builds its effect on its own
        /// fresh device.
        /// </summary>
        static object[] Case(Func<GraphicsDevice, Effect2D> create, string asset, string technique, string parameter, object value)
        {
            return new object[] { create, asset, technique, parameter, value };
        }

        static void AssertParameter(GraphicsDevice device, string asset, string parameter, object value)
        {
            if (parameter == null)
                return;
            // Reads the ResourceManager property named after the asset through reflection, on the
            // manager found for this device. It then reads the value back as a float, a Vector2 or
            // otherwise a Vector3, depending on the expected value's type.
            EffectParameter p = ((Effect)typeof(ResourceManager).GetProperty(asset).GetValue(ResourceManager.FindBy(device))).Parameters[parameter];
            object actual = value is float ? p.GetValueSingle() : value is Vector2 ? p.GetValueVector2() : (object)p.GetValueVector3();
            Assert.Equal(value, actual);
        }

        [Theory, MemberData(nameof(Effects))]
        public void EachEffectPostProcessesATextureDirectlyAndThroughADrawTarget(Func<GraphicsDevice, Effect2D> create, string asset, string technique, string parameter, object value)
        {
            GraphicsDevice device = Xna.CreateDevice();
            Effect2D effect = create(device);
            DrawTarget target = new DrawTarget(device, 400, 300);
            // One Begin and End pass gives the target its texture before the effect reads it. The
            // next line converts the target to that Texture2D.
            target.Begin();
            target.End();
            Texture2D texture = target;

            string[] direct = Xna.Trace(() => effect.Draw(texture));
            string[] applied = Xna.Trace(() => target.ApplyEffect(effect));

            string draw = "draw Effects\\" + asset + "/" + technique + " TriangleStrip x2 -> ";
            Assert.Equal(new[] { draw + "backbuffer with " + texture.Name }, direct);
            // ApplyEffect draws from the target's texture into the target itself. Afterwards
            // render target 0 is null again and GetTexture returns the same texture object.
            Assert.Equal(new[] { draw + texture.Name + " with " + texture.Name }, applied);
            Assert.Null(device.GetRenderTarget(0));
            Assert.Same(texture, target.GetTexture());
            AssertParameter(device, asset, parameter, value);
        }

        [Fact]
        public void HeatHazeTimeFollowsTheGameTime()
        {
            GraphicsDevice device = Xna.CreateDevice();
            HeatHaze haze = new HeatHaze(device);
            // The Time parameter is written when Draw runs, and it equals the 2.5 s of total game
            // time passed to Update.
            haze.Update(Xna.Time(2.5, 0.1));
            haze.Draw(new DrawTarget(device, 8, 8).GetTexture());
            Assert.Equal(2.5f, ResourceManager.FindBy(device).HeatHaze.Parameters["Time"].GetValueSingle());
        }

        [Fact]
        public void ReadBackPropertiesStartAtTheEffectsDefaults()
        {
            GraphicsDevice device = Xna.CreateDevice();
            ToneMapping toneMapping = new ToneMapping(device);
            Sharpen sharpen = new Sharpen(device);
            Assert.Equal(new Vector2(0.5f, 0.5f), toneMapping.VignetteCenter);
            Assert.Equal(0.454545f, toneMapping.Gamma);
            Assert.Equal(1f, sharpen.Amount);
        }

        [Fact]
        public void GaussianFillGivesSymmetricWeightsThatSumToOne()
        {
            float[] weights = new float[15];
            // Fifteen weights hold a centre at index 0 followed by equal pairs (1, 2), (3, 4) and
            // so on, which the loops below check to shrink outward.
            Gaussian.Fill(weights, 4);

            float sum = 0;
            foreach (float w in weights)
                sum += w;
            Assert.Equal(1f, sum, 5);
            for (int i = 1; i < 15; i += 2)
                Assert.Equal(weights[i], weights[i + 1]);
            for (int i = 1; i < 13; i += 2)
                Assert.True(weights[i - 1] > weights[i] && weights[i] > weights[i + 2]);
        }

        [Fact]
        public void GaussianFillRejectsNullAndEvenArrays()
        {
            // A null array and an even length such as 4 are both rejected.
            Assert.Throws<ArgumentNullException>(() => Gaussian.Fill(null, 1));
            Assert.Throws<ArgumentException>(() => Gaussian.Fill(new float[4], 1));
        }

        [Fact]
        public void GaussianBlurRefillsItsWeightsWhenThetaChanges()
        {
            GraphicsDevice device = Xna.CreateDevice();
            GaussianBlur blur = new GaussianBlur(device);
            Texture2D texture = new DrawTarget(device, 8, 8).GetTexture();
            blur.Draw(texture);
            // The weights are read back from the effect after each Draw. Setting BlurTheta to 1
            // concentrates weight in the centre, so the next Draw refills them and the first
            // weight rises.
            float wide = ResourceManager.FindBy(device).GaussianBlur.Parameters["Weights"].GetValueSingleArray(15)[0];
            blur.BlurTheta = 1;
            blur.Draw(texture);
            float narrow = ResourceManager.FindBy(device).GaussianBlur.Parameters["Weights"].GetValueSingleArray(15)[0];
            Assert.True(narrow > wide);
        }
    }
}
