using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ElteRia
{
    public enum LayerPosition { Back, Front }

    /// <summary>
    /// A 2D picture drawn behind or in front of the scene between two beats. It drifts at its velocity and pulses
    /// with the beat: full on each new beat, fading to half until the next.
    /// </summary>
    public class Layer
    {
        Texture2D texture;
        Vector2 position;
        Vector2 velocity;
        float alpha;
        float lastBeat = -1;

        float startBeat;
        public float StartBeat
        {
            get { return startBeat; }
            set { startBeat = value; }
        }

        float endBeat;
        public float EndBeat
        {
            get { return endBeat; }
            set { endBeat = value; }
        }

        LayerPosition layerPosition;
        public LayerPosition LayerPosition
        {
            get { return layerPosition; }
            set { layerPosition = value; }
        }

        public Layer(Texture2D Texture, Vector2 Position, Vector2 Velocity, float StartBeat, float EndBeat, LayerPosition LayerPosition)
        {
            texture = Texture;
            position = Position;
            velocity = Velocity;
            startBeat = StartBeat;
            endBeat = EndBeat;
            layerPosition = LayerPosition;
        }

        /// <summary>
        /// Alpha drops by 1 per second down to a floor of 0.5, so a beat's full flash fades to half
        /// in half a second.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            position += velocity * elapsed;
            alpha = Math.Max(0.5f, alpha - elapsed);
        }

        public void Process(float beat)
        {
            // Any change of beat value restores full alpha. lastBeat starts at -1, so the first
            // call always does.
            if (beat != lastBeat)
                alpha = 1;
            lastBeat = beat;
        }

        /// <summary>
        /// Draws the layer, pulsing when fade is set, else opaque.
        /// </summary>
        public void Draw(ref SpriteBatch spriteBatch, ref GameTime gameTime, float beat, bool fade)
        {
            // SaveState restores the device state afterwards, so the 3D drawing that follows is
            // unaffected.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            // After any Update or Process, alpha stays in 0.5–1, which gives a byte alpha of
            // 127–255.
            spriteBatch.Draw(texture, position, new Color(255, 255, 255, (byte)(fade ? alpha * 255 : 255)));
            spriteBatch.End();
        }
    }
}
