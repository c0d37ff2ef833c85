/*
 * A full-screen 2D effect whose three public settings are copied into the matching shader
 * parameters. LoadEffect fetches the Pixelate effect and keeps handles to its parameters. OnBegin
 * writes the current field values through those handles, so it throws NullReferenceException if
 * LoadEffect has not run first.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GraphiXNA.Effect2D
{
    public sealed class Pixelate : Effect2D
    {
        /// <summary>
        /// These fields are read only in OnBegin, so a change shows from the next OnBegin on.
        /// </summary>
        public float NumberOfPixels = 40.0f;
        public float EdgeWidth = 0.0f;
        public Vector3 EdgeColor = Vector3.Zero;

        EffectParameter parameter_NumberOfPixels = null;
        EffectParameter parameter_EdgeWidth = null;
        EffectParameter parameter_EdgeColor = null;

        public Pixelate(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
        }

        protected internal override void OnBegin()
        {
            this.parameter_NumberOfPixels.SetValue(this.NumberOfPixels);
            this.parameter_EdgeWidth.SetValue(this.EdgeWidth);
            this.parameter_EdgeColor.SetValue(this.EdgeColor);
        }

        protected override Effect LoadEffect()
        {
            Effect effect = this.ContentManager.Pixelate;

            this.parameter_NumberOfPixels = effect.Parameters["NumberOfPixels"];
            this.parameter_EdgeWidth = effect.Parameters["EdgeWidth"];
            this.parameter_EdgeColor = effect.Parameters["EdgeColor"];

            return effect;
        }
    }
}
