/*
 * Exposes an existing GraphicsDevice through the IGraphicsDeviceService interface for code that
 * looks devices up through that service. All four device lifecycle events have empty add and
 * remove accessors, so subscribed handlers are dropped and never called.
 */
using System;
using Microsoft.Xna.Framework.Graphics;

namespace GraphiXNA
{
    internal class InternalGraphicsDeviceService : IGraphicsDeviceService
    {
        private GraphicsDevice _GraphicsDevice;

        public InternalGraphicsDeviceService(GraphicsDevice graphicsDevice)
        {
            this._GraphicsDevice = graphicsDevice;
        }

        public GraphicsDevice GraphicsDevice
        {
            get { return this._GraphicsDevice; }
        }

        #region IGraphicsDeviceService Members
        event EventHandler IGraphicsDeviceService.DeviceCreated
        {
            add { }
            remove { }
        }

        event EventHandler IGraphicsDeviceService.DeviceDisposing
        {
            add { }
            remove { }
        }

        event EventHandler IGraphicsDeviceService.DeviceReset
        {
            add { }
            remove { }
        }

        event EventHandler IGraphicsDeviceService.DeviceResetting
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Forwards to the public property, so both return the device given to the constructor.
        /// </summary>
        GraphicsDevice IGraphicsDeviceService.GraphicsDevice
        {
            get { return this.GraphicsDevice; }
        }

        #endregion
    }
}
