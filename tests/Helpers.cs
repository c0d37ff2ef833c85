using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

// The headless device's trace goes to the console, and the cameras are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Helpers that run the library on a headless device and capture its draw trace.
    /// </summary>
    static class Xna
    {
        /// <summary>A device made as a game makes it, through its GraphicsDeviceManager.</summary>
        public static GraphicsDevice CreateDevice()
        {
            // Each call makes its own Game, so tests never share a device.
            return CreateDevice(new Game());
        }

        public static GraphicsDevice CreateDevice(Game game)
        {
            GraphicsDeviceManager manager = new GraphicsDeviceManager(game);
            ((IGraphicsDeviceManager)manager).CreateDevice();
            return manager.GraphicsDevice;
        }

        /// <summary>The device's draw trace (XNA_TRACE=1) while action runs.</summary>
        public static string[] Trace(Action action)
        {
            // Only lines starting with "draw " count; any other console output is dropped.
            return Output(action).Where(l => l.StartsWith("draw ")).ToArray();
        }

        /// <summary>What action prints, with the device's trace on.</summary>
        public static string[] Output(Action action)
        {
            TextWriter console = Console.Out;
            StringWriter writer = new StringWriter();
            // The trace is switched on and the console swapped before the action, and both are
            // undone in finally so a throwing action does not leave tracing on for the next test.
            Environment.SetEnvironmentVariable("XNA_TRACE", "1");
            Console.SetOut(writer);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
                Environment.SetEnvironmentVariable("XNA_TRACE", null);
            }
            // Splitting on '\n' and trimming '\r' handles either line ending; blank lines are
            // removed.
            return writer.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r')).ToArray();
        }

        /// <summary>The demo with its device, before its content is loaded.</summary>
        public static global::ElteRia.Demo CreateDemo()
        {
            global::ElteRia.Demo demo = new global::ElteRia.Demo();
            ((IGraphicsDeviceManager)demo.Services.GetService(typeof(IGraphicsDeviceManager))).CreateDevice();
            return demo;
        }

        /// <summary>Loads the tests' own placeholder art, as a game's ContentManager does.</summary>
        public static T Load<T>(GraphicsDevice device, string asset)
        {
            GameServiceContainer services = new GameServiceContainer();
            // A ContentManager needs a graphics device service to load textures and models.
            services.AddService(typeof(IGraphicsDeviceService), new global::GraphiXNA.InternalGraphicsDeviceService(device));
            return new ContentManager(services, "TestContent").Load<T>(asset);
        }

        public static GameTime Time(double totalSeconds, double elapsedSeconds)
        {
            TimeSpan total = TimeSpan.FromSeconds(totalSeconds), elapsed = TimeSpan.FromSeconds(elapsedSeconds);
            // Real and game time get the same values, so either reading gives the test's numbers.
            return new GameTime(total, elapsed, total, elapsed);
        }
    }
}
