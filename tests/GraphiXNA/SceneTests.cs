/*
 * Checks the camera math and that each drawable issues the expected draws and leaves the expected
 * values on its shared effect. Tests call Commit after changing a camera's position, rotation or
 * projection and before reading its matrices. One camera at a time is the static active camera,
 * and drawables that need a view are tested with an activated camera. Effects are fetched from
 * ResourceManager after drawing so their parameters can be read.
 */
using System;
using GraphiXNA;
using GraphiXNA.Cameras;
using GraphiXNA.Graphics;
using GraphiXNA.Graphics.Library;
using GraphiXNA.Materials;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Tests.GraphiXNA
{
    public class SceneTests
    {
        /// <summary>
        /// Compares vectors by the length of their difference against 1e-4, since a rotation by
        /// PiOver2 leaves float residue.
        /// </summary>
        static void AssertNear(Vector3 expected, Vector3 actual)
        {
            Assert.True((expected - actual).Length() < 1e-4f, "expected " + expected + ", got " + actual);
        }

        [Fact]
        public void CameraPositionAndRotationGiveTheView()
        {
            Camera camera = new Camera();
            camera.Position = new Vector3(0, 0, 10);
            camera.Commit();
            // A camera at z=10 puts the world origin 10 units down its -z view axis.
            AssertNear(new Vector3(0, 0, -10), Vector3.Transform(Vector3.Zero, camera.View));

            // A quarter turn in the first rotation component turns the camera to face -x. The
            // point (-5,0,10) lies 5 units along -x from the camera at (0,0,10), so it lands at
            // (0,0,-5), 5 units in front.
            camera.Rotation.Set(MathHelper.PiOver2, 0, 0);
            camera.Commit();
            AssertNear(new Vector3(0, 0, -5), Vector3.Transform(new Vector3(-5, 0, 10), camera.View));
            // ViewInverse carries view space back to world space, so its translation is the camera
            // position.
            AssertNear(camera.Position, camera.ViewInverse.Translation);

            // Default projection: 45 degree field of view, 4:3 aspect, near plane 1, far plane
            // 800.
            Assert.Equal(Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 4.0f / 3.0f, 1, 800), camera.Projection);
            Assert.Equal(camera.View * camera.Projection, camera.ViewProjection);
        }

        [Fact]
        public void ActivateAndCopyTo()
        {
            Camera camera = new Camera();
            camera.Position = new Vector3(1, 2, 3);
            camera.Rotation.Set(0, 0.5f, 0);
            camera.SetProjectionPerspectiveFieldOfView(1, 2, 0.5f, 100);
            camera.Commit();
            Camera copy = new Camera();

            // The copy matches the source's matrices without a Commit of its own.
            camera.CopyTo(copy);
            copy.Activate();

            // Activating the copy makes it the static ActiveCamera, and the other camera reports
            // itself inactive.
            Assert.Same(copy, Camera.ActiveCamera);
            Assert.True(copy.IsActiveCamera);
            Assert.False(camera.IsActiveCamera);
            Assert.Equal(camera.View, copy.View);
            Assert.Equal(camera.ViewProjection, copy.ViewProjection);
        }

        [Fact]
        public void GeometryIsDrawnWithTextureMappingAndTheDefaultMaterial()
        {
            GraphicsDevice device = Xna.CreateDevice();
            Camera camera = new Camera();
            camera.Position = new Vector3(0, 0, 20);
            camera.Commit();
            camera.Activate();
            TextureMapping mapping = new TextureMapping(ResourceManager.GetMarbleTexture(device));
            DefaultMaterial material = new DefaultMaterial(device);
            Matrix world = Matrix.CreateTranslation(new Vector3(1, 0, 0));

            // Trace keeps only the device's draw lines printed while the lambda runs.
            string[] trace = Xna.Trace(() =>
            {
                mapping.SetWorld(world);
                mapping.Begin();
                mapping.Draw(new PlaneXY(device, 10, 10, 0, 0, 4, 3));
                mapping.Draw(new Sphere(device, 5, 6, 8));
                mapping.End();
                material.Begin();
                material.Draw(new Torus(device, 2, 1, 8));
                material.End();
            });

            // There is one line per Draw, and DefaultMaterial also draws with the TextureMapping
            // effect. The torus with last argument 8 gives 128 triangles, and the same shape with
            // 4 in the Goochy test gives 32, i.e. 2·n².
            Assert.Equal(new[]
            {
                "draw Effects\\TextureMapping/TextureMapping TriangleList x24 -> backbuffer",
                "draw Effects\\TextureMapping/TextureMapping TriangleStrip x106 -> backbuffer",
                "draw Effects\\TextureMapping/TextureMapping TriangleList x128 -> backbuffer",
            }, trace);
            // Because the effect is shared, after all three draws it holds the SetWorld matrix
            // times the active camera's ViewProjection, along with the marble texture.
            Effect effect = ResourceManager.GetTextureMappingEffect(device, false);
            Assert.Equal(world * camera.ViewProjection, effect.Parameters["WorldViewProjection"].GetValueMatrix());
            Assert.Same(ResourceManager.GetMarbleTexture(device), effect.Parameters["Texture"].GetValueTexture2D());
        }

        [Theory]
        [InlineData(Light.LightType.Directional, false, "GoochyDirectional")]
        [InlineData(Light.LightType.Directional, true, "GoochyDirectionalTextured")]
        [InlineData(Light.LightType.Point, false, "GoochyPoint")]
        [InlineData(Light.LightType.Point, true, "GoochyPointTextured")]
        [InlineData(Light.LightType.Spot, false, "GoochySpot")]
        [InlineData(Light.LightType.Spot, true, "GoochySpotTextured")]
        public void GoochyPicksTheTechniqueOfItsLightAndTexture(Light.LightType type, bool textured, string technique)
        {
            GraphicsDevice device = Xna.CreateDevice();
            Goochy goochy = new Goochy(device);
            // The light gets the unnormalized direction (0,-2,0), and the effect receives it
            // normalized as (0,-1,0).
            Light light = new Light(new Vector3(0, -2, 0));
            light.LightT = type;
            light.Position = new Vector3(0, 5, 0);
            goochy.Light = light;
            if (textured)
                goochy.ColorTexture = ResourceManager.GetWhiteTexture(device);

            string[] trace = Xna.Trace(() =>
            {
                goochy.SetWorld(Matrix.Identity);
                goochy.Begin();
                goochy.Draw(new Torus(device, 2, 1, 4));
                goochy.End();
            });

            // The technique name is Goochy plus the light type, plus Textured when a color texture
            // is set.
            Assert.Equal(new[] { "draw Effects\\Goochy/" + technique + " TriangleList x32 -> backbuffer" }, trace);
            Effect effect = ResourceManager.GetGoochyEffect(device, false);
            Assert.Equal(new Vector3(0, -1, 0), effect.Parameters["LightDirection"].GetValueVector3());
            Assert.Equal(new Vector3(0, 5, 0), effect.Parameters["LightPosition"].GetValueVector3());
            // The light cannot be cleared: assigning null throws.
            Assert.Throws<ArgumentNullException>(() => goochy.Light = null);
        }

        [Fact]
        public void AModelIsDrawnWithAMaterialPerMeshPart()
        {
            GraphicsDevice device = Xna.CreateDevice();
            Goochy goochy = new Goochy(device);
            Model model = Xna.Load<Model>(device, "Box");

            string[] trace = Xna.Trace(() =>
            {
                goochy.Begin();
                // The matrix passed with the model becomes the effect's World. With no light
                // assigned, the directional technique is used, and the test box draws one
                // triangle.
                goochy.Draw(model, Matrix.CreateScale(2));
                goochy.End();
            });

            Assert.Equal(new[] { "draw Effects\\Goochy/GoochyDirectional TriangleList x1 -> backbuffer" }, trace);
            Assert.Equal(Matrix.CreateScale(2), ResourceManager.GetGoochyEffect(device, false).Parameters["World"].GetValueMatrix());
        }

        [Fact]
        public void SkyBoxDrawsTheCubeAroundTheCamera()
        {
            GraphicsDevice device = Xna.CreateDevice();
            TextureCube cube = Xna.Load<TextureCube>(device, "Sky");
            Camera camera = new Camera();
            camera.Position = new Vector3(3, 4, 5);
            camera.Commit();
            camera.Activate();
            SkyBox sky = new SkyBox(cube);

            string[] trace = Xna.Trace(sky.Draw);

            Assert.Equal(new[] { "draw Effects\\SkyBox/SkyBox TriangleList x12 -> backbuffer" }, trace);
            // The sky's transform is the camera view with its translation removed, so the cube
            // stays centered on the camera at (3,4,5) while still turning with it.
            Matrix view = camera.View;
            view.Translation = Vector3.Zero;
            Assert.Equal(view * camera.Projection, ResourceManager.GetSkyBoxEffect(device, false).Parameters["WorldViewProjection"].GetValueMatrix());
            // Drawing the sky leaves depth testing and depth writes enabled.
            Assert.True(device.RenderState.DepthBufferEnable);
            Assert.True(device.RenderState.DepthBufferWriteEnable);
        }

        [Fact]
        public void LogoDrawsItsTextureOverTheScreen()
        {
            GraphicsDevice device = Xna.CreateDevice();
            string[] trace = Xna.Trace(new Logo(device).Draw);

            // A two-triangle strip covers the screen as one quad, drawn with the NoPostProcess
            // effect and the logo texture.
            Assert.Equal(new[] { "draw Effects\\NoPostProcess/NoPostProcess TriangleStrip x2 -> backbuffer with Textures\\Logo" }, trace);
        }
    }
}
