/*
 * Puts a property front end on the tone mapping shader: each of its seven properties reads and
 * writes one effect parameter directly. The effect stores the state, so there is no C# copy to
 * sync in OnBegin. LoadEffect must run first to resolve all seven parameter handles, and until
 * then every property access throws. A value written to the effect stays there until it is set
 * again.
 */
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

        /// <summary>
        /// Getters return the effect's current value, so before any set they report the shader's
        /// own default; no default is assigned in C#.
        /// </summary>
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

        /// <summary>
        /// FogColor and VignetteCenter are read as a Vector3 and a Vector2, so the shader
        /// parameters must match those types for GetValueVector3 and GetValueVector2 to succeed.
        /// </summary>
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
            // The fully qualified name refers to the same XNA Effect type that the other effect
            // classes use.
            Microsoft.Xna.Framework.Graphics.Effect effect = this.ContentManager.ToneMapping;

            this.parameter_Exposure = effect.Parameters["Exposure"];
            this.parameter_Defog = effect.Parameters["Defog"];
            this.parameter_Gamma = effect.Parameters["Gamma"];
            this.parameter_FogColor = effect.Parameters["FogColor"];
            this.parameter_VignetteRadius = effect.Parameters["VignetteRadius"];
            this.parameter_VignetteCenter = effect.Parameters["VignetteCenter"];
            this.parameter_BlueShift = effect.Parameters["BlueShift"];

            return effect;
        }
    }
}
