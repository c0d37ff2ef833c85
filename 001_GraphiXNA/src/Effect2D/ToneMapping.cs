using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace GraphiXNA.Effect2D
{
    public sealed class ToneMapping : Effect2D
    {
        EffectParameter parameter_Exposure = null;
        EffectParameter parameter_Defog = null;
        EffectParameter parameter_Gamma = null;
        EffectParameter parameter_FogColor = null;
        EffectParameter parameter_VignetteRadius = null;
        EffectParameter parameter_VignetteCenter = null;
        EffectParameter parameter_BlueShift = null;

        public ToneMapping(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
        }

        public float Exposure
        {
            get { return parameter_Exposure.GetValueSingle(); }
            set { parameter_Exposure.SetValue(value); }
        }

        public float Defog
        {
            get { return parameter_Defog.GetValueSingle(); }
            set { parameter_Defog.SetValue(value); }
        }

        public float Gamma
        {
            get { return parameter_Gamma.GetValueSingle(); }
            set { parameter_Gamma.SetValue(value); }
        }

        public Vector3 FogColor
        {
            get { return parameter_FogColor.GetValueVector3(); }
            set { parameter_FogColor.SetValue(value); }
        }

        public float VignetteRadius
        {
            get { return parameter_VignetteRadius.GetValueSingle(); }
            set { parameter_VignetteRadius.SetValue(value); }
        }

        public Vector2 VignetteCenter
        {
            get { return parameter_VignetteCenter.GetValueVector2(); }
            set { parameter_VignetteCenter.SetValue(value); }
        }

        public float BlueShift
        {
            get { return parameter_BlueShift.GetValueSingle(); }
            set { parameter_BlueShift.SetValue(value); }
        }

        protected override Microsoft.Xna.Framework.Graphics.Effect LoadEffect()
        {
            Microsoft.Xna.Framework.Graphics.Effect catched = this.ContentManager.ToneMapping;

            this.parameter_Exposure = catched.Parameters["Exposure"];
            this.parameter_Defog = catched.Parameters["Defog"];
            this.parameter_Gamma = catched.Parameters["Gamma"];
            this.parameter_FogColor = catched.Parameters["FogColor"];
            this.parameter_VignetteRadius = catched.Parameters["VignetteRadius"];
            this.parameter_VignetteCenter = catched.Parameters["VignetteCenter"];
            this.parameter_BlueShift = catched.Parameters["BlueShift"];

            return catched;
        }
    }
}
