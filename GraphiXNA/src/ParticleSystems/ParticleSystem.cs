/*
 * Groups particle emitters and draws them as a unit while leaving the device's render state as it
 * found it. Draw saves eleven point-sprite, blending, alpha-test and depth settings, then draws
 * every registered emitter in insertion order. It then calls the InternalDraw hook for subclasses
 * and writes the saved values back.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GraphiXNA.ParticleSystems
{
    public abstract class ParticleSystem
    {
        List<ParticleEmitter> emitters = new List<ParticleEmitter>();

        internal GraphicsDevice GraphicsDevice = null;

        protected internal ParticleSystem(GraphicsDevice graphicsDevice)
        {
            GraphicsDevice = graphicsDevice;
        }

        public void AddParticleEmitter(ParticleEmitter particleEmitter)
        {
            // The Contains check keeps each emitter in the list at most once, so adding it twice
            // still draws it only once per Draw.
            if (!emitters.Contains(particleEmitter))
            {
                emitters.Add(particleEmitter);
            }
        }

        public void RemoveParticleEmitter(ParticleEmitter particleEmitter)
        {
            // Removing an emitter that was never added does nothing.
            if (emitters.Contains(particleEmitter))
            {
                emitters.Remove(particleEmitter);
            }
        }

        public void Draw()
        {
            // Emitters may change these states, and restoring them afterwards keeps particle
            // blending and depth settings out of later drawing; if any emitter's Draw throws, the
            // restore steps are not reached.
            RenderState s = GraphicsDevice.RenderState;

            bool pointSpriteEnable = s.PointSpriteEnable;
            float pointSizeMax = s.PointSizeMax;
            bool alphaBlendEnable = s.AlphaBlendEnable;
            BlendFunction alphaBlendOperation = s.AlphaBlendOperation;
            Blend sourceBlend = s.SourceBlend;
            Blend destinationBlend = s.DestinationBlend;
            bool alphaTestEnable = s.AlphaTestEnable;
            CompareFunction alphaFunction = s.AlphaFunction;
            int referenceAlpha = s.ReferenceAlpha;
            bool depthBufferEnable = s.DepthBufferEnable;
            bool depthBufferWriteEnable = s.DepthBufferWriteEnable;

            for (int i = 0; i < emitters.Count; i++)
            {
                emitters[i].Draw();
            }

            InternalDraw();

            s.PointSpriteEnable = pointSpriteEnable;
            s.PointSizeMax = pointSizeMax;
            s.AlphaBlendEnable = alphaBlendEnable;
            s.AlphaBlendOperation = alphaBlendOperation;
            s.SourceBlend = sourceBlend;
            s.DestinationBlend = destinationBlend;
            s.AlphaTestEnable = alphaTestEnable;
            s.AlphaFunction = alphaFunction;
            s.ReferenceAlpha = referenceAlpha;
            s.DepthBufferEnable = depthBufferEnable;
            s.DepthBufferWriteEnable = depthBufferWriteEnable;
        }

        internal virtual void InternalDraw()
        {

        }
    }
}
