/*
 * Material that draws with the effect from ResourceManager.GetGoochyEffect, lit by a single Light.
 * SetWorld pushes per-object transforms and the camera position. OnBegin, run by
 * MaterialEffect.Begin, pushes the light's values and picks a technique from the light type and
 * from whether ColorTexture is set.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using GraphiXNA;
using GraphiXNA.Cameras;
using GraphiXNA.Graphics;

namespace GraphiXNA.Materials
{
    public class Goochy : MaterialEffect
    {

        public Texture2D ColorTexture = null;

        /// <summary>
        /// Default light built from the vector (0, -1, 1). The Light property can replace it but
        /// rejects null, because OnBegin reads it without a check.
        /// </summary>
        private Light _Light = new Light(new Vector3(0.0f, -1.0f, 1.0f));
        public Goochy(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
            _Effect = ResourceManager.GetGoochyEffect(GraphicsDevice, false);
        }

        public Light Light
        {
            get
            {
                return _Light;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                _Light = value;
            }
        }

        /// <summary>
        /// WorldIT gets the transpose of the inverse world matrix, the matrix used for normals.
        /// camera._ViewProjection is the cached product, so the camera must have been committed.
        /// </summary>
        public override void SetWorld(Camera camera, ref Matrix world)
        {
            _Effect.Parameters["WorldViewProj"].SetValue(world * camera._ViewProjection);
            _Effect.Parameters["World"].SetValue(world);
            _Effect.Parameters["WorldIT"].SetValueTranspose(Matrix.Invert(world));
            _Effect.Parameters["CameraPosition"].SetValue(camera.Position);
        }

        internal override void OnBegin()
        {
            _Effect.Parameters["LightDirection"].SetValue(_Light.Direction);
            _Effect.Parameters["LightPosition"].SetValue(_Light.Position);
            _Effect.Parameters["LightRange"].SetValue(_Light.Range);
            _Effect.Parameters["LightSpotInnerCone"].SetValue(_Light.SpotInnerCone);
            _Effect.Parameters["LightSpotOuterCone"].SetValue(_Light.SpotOuterCone);

            // Without a texture, slots 0, 2 and 4 serve directional, point and spot lights; with
            // ColorTexture, slots 1, 3 and 5 do. A light type matching none of these leaves the
            // current technique unchanged.
            if (ColorTexture == null)
            {
                if (_Light.LightT == Light.LightType.Directional)
                    _Effect.CurrentTechnique = _Effect.Techniques[0];
                else if (_Light.LightT == Light.LightType.Point)
                    _Effect.CurrentTechnique = _Effect.Techniques[2];
                else if (_Light.LightT == Light.LightType.Spot)
                    _Effect.CurrentTechnique = _Effect.Techniques[4];
            }
            else
            {
                _Effect.Parameters["ColorMap"].SetValue(ColorTexture);
                if (_Light.LightT == Light.LightType.Directional)
                    _Effect.CurrentTechnique = _Effect.Techniques[1];
                else if (_Light.LightT == Light.LightType.Point)
                    _Effect.CurrentTechnique = _Effect.Techniques[3];
                else if (_Light.LightT == Light.LightType.Spot)
                    _Effect.CurrentTechnique = _Effect.Techniques[5];
            }
        }
    }
}
