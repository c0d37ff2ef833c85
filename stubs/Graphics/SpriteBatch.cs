// Stand-in for the Microsoft XNA Framework 3.1, not the real one: a sprite batch. Begin and End bracket the
// sprites; End draws each sprite as a quad through the headless device with the batch's own effect.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public class SpriteBatch : GraphicsResource
    {
        private Effect effect;
        private VertexDeclaration declaration;
        private List<KeyValuePair<Texture2D, Vector2>> sprites = new List<KeyValuePair<Texture2D, Vector2>>();
        private SpriteBlendMode blendMode;
        private RenderState savedState;
        private bool begun;

        public SpriteBatch(GraphicsDevice graphicsDevice) : base(graphicsDevice)
        {
            effect = new Effect(graphicsDevice, "texture Texture; technique SpriteBatch { pass P0 { } }");
            effect.Name = "SpriteBatch";
            declaration = new VertexDeclaration(graphicsDevice, VertexPositionTexture.VertexElements);
        }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
            if (begun)
                throw new InvalidOperationException("Begin cannot be called again until End has been successfully called.");
            begun = true;
            this.blendMode = blendMode;
            // The sort mode is not kept, so sprites are drawn in the order they were added, unlike
            // XNA, which sorts them by texture or depth for the matching modes.
            savedState = stateMode == SaveStateMode.SaveState ? GraphicsDevice.RenderState.Save() : null;
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            if (!begun)
                throw new InvalidOperationException("Begin must be called successfully before a Draw can be called.");
            if (texture == null)
                throw new ArgumentNullException("texture");
            // The color is dropped here, so nothing is tinted, unlike XNA, which multiplies each
            // sprite by it.
            sprites.Add(new KeyValuePair<Texture2D, Vector2>(texture, position));
        }

        public void End()
        {
            if (!begun)
                throw new InvalidOperationException("Begin must be called before End can be called.");
            begun = false;
            RenderState state = GraphicsDevice.RenderState;
            state.AlphaBlendEnable = blendMode != SpriteBlendMode.None;
            state.SourceBlend = Blend.SourceAlpha;
            state.DestinationBlend = blendMode == SpriteBlendMode.Additive ? Blend.One : Blend.InverseSourceAlpha;
            state.DepthBufferEnable = false;
            state.CullMode = CullMode.CullCounterClockwiseFace;
            GraphicsDevice.VertexDeclaration = declaration;
            effect.Begin();
            EffectPass pass = effect.CurrentTechnique.Passes[0];
            pass.Begin();
            foreach (var sprite in sprites)
            {
                Vector3 topLeft = new Vector3(sprite.Value.X, sprite.Value.Y, 0);
                Vector3 size = new Vector3(sprite.Key.Width, sprite.Key.Height, 0);
                VertexPositionTexture[] quad =
                {
                    new VertexPositionTexture(topLeft, new Vector2(0, 0)),
                    new VertexPositionTexture(topLeft + new Vector3(size.X, 0, 0), new Vector2(1, 0)),
                    new VertexPositionTexture(topLeft + new Vector3(0, size.Y, 0), new Vector2(0, 1)),
                    new VertexPositionTexture(topLeft + size, new Vector2(1, 1)),
                };
                GraphicsDevice.Textures[0] = sprite.Key;
                GraphicsDevice.DrawUserPrimitives(PrimitiveType.TriangleStrip, quad, 0, 2);
            }
            pass.End();
            effect.End();
            sprites.Clear();
            if (savedState != null)
                state.Restore(savedState);
        }
    }
}
