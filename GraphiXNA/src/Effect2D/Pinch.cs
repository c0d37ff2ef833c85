/*
 * Feeds the pinch shader three public settings, Center, Radius and Amount, and copies them into
 * the matching effect parameters on every OnBegin, so edits apply from the next draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using GraphiXNA;

namespace GraphiXNA.Effect2D
{
    public sealed class Pinch : Effect2D
    {
        /// <summary>
        /// These are plain fields with no validation, so any float, including a negative one,
        /// reaches the shader exactly as it was set.
        /// </summary>
        public Vector2 Center = new Vector2(0.5f, 0.5f);
        public float Radius = 0.4f;
        public float Amount = 0.7f;

        EffectParameter parameter_Center = null;
        EffectParameter parameter_Radius = null;
        EffectParameter parameter_Amount = null;

        public Pinch(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {

        }

        protected internal override void OnBegin()
        {
            // Each parameter handle is set only in LoadEffect, so calling OnBegin before
            // LoadEffect would dereference null.
            this.parameter_Center.SetValue(this.Center);
            this.parameter_Radius.SetValue(this.Radius);
            this.parameter_Amount.SetValue(this.Amount);
        }

        protected override Effect LoadEffect()
        {
            Effect effect = this.ContentManager.Pinch;

            this.parameter_Center = effect.Parameters["Center"];
            this.parameter_Radius = effect.Parameters["Radius"];
            this.parameter_Amount = effect.Parameters["Amount"];

            return effect;
        }
    }
}
