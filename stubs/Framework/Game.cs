// Stand-in for the Microsoft XNA Framework 3.1, not the real one: a headless game loop. Run() creates the device,
// initializes, loads content, then updates and draws each frame with game time advanced by TargetElapsedTime
// (fixed step, no sleeping) and real time from a stopwatch, until Exit() is called. Nothing is shown on a screen.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex { One, Two, Three, Four }

    public class GameTime
    {
        public GameTime() { }

        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            TotalRealTime = totalRealTime;
            ElapsedRealTime = elapsedRealTime;
            TotalGameTime = totalGameTime;
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan TotalRealTime { get; internal set; }
        public TimeSpan ElapsedRealTime { get; internal set; }
        public TimeSpan TotalGameTime { get; internal set; }
        public TimeSpan ElapsedGameTime { get; internal set; }
    }

    public class GameServiceContainer : IServiceProvider
    {
        private Dictionary<Type, object> services = new Dictionary<Type, object>();

        /// <summary>
        /// A null provider is stored as it is in this stub, unlike XNA, which throws
        /// ArgumentNullException for a null provider.
        /// </summary>
        public void AddService(Type type, object provider) { services.Add(type, provider); }

        public object GetService(Type type)
        {
            object provider;
            return services.TryGetValue(type, out provider) ? provider : null;
        }
    }

    public interface IGameComponent
    {
        void Initialize();
    }

    public sealed class GameComponentCollection : Collection<IGameComponent> { }

    public class GameComponent : IGameComponent
    {
        public GameComponent(Game game) { Game = game; }

        public Game Game { get; private set; }

        public virtual void Initialize() { }

        public virtual void Update(GameTime gameTime) { }

    }

    public class DrawableGameComponent : GameComponent
    {
        public DrawableGameComponent(Game game) : base(game) { }

        public GraphicsDevice GraphicsDevice { get { return Game.GraphicsDevice; } }

        public override void Initialize() { LoadContent(); }

        protected virtual void LoadContent() { }

        public virtual void Draw(GameTime gameTime) { }
    }

    public class GameWindow
    {
        private string title = "";

        internal GameWindow() { }

        /// <summary>The headless window's title bar: a changed title is printed to standard output.</summary>
        public string Title
        {
            get { return title; }
            set
            {
                if (value != title)
                    Console.WriteLine(value);
                title = value;
            }
        }
    }

    public class Game
    {
        private bool exitRequested;

        public Game()
        {
            Services = new GameServiceContainer();
            Components = new GameComponentCollection();
            Content = new ContentManager(Services);
            Window = new GameWindow();
            TargetElapsedTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
            IsFixedTimeStep = true;
        }

        public GameServiceContainer Services { get; private set; }
        public GameComponentCollection Components { get; private set; }
        public ContentManager Content { get; set; }
        public GameWindow Window { get; private set; }
        public TimeSpan TargetElapsedTime { get; set; }
        public bool IsFixedTimeStep { get; set; }

        public GraphicsDevice GraphicsDevice
        {
            get
            {
                IGraphicsDeviceService service = (IGraphicsDeviceService)Services.GetService(typeof(IGraphicsDeviceService));
                return service == null ? null : service.GraphicsDevice;
            }
        }

        public void Run()
        {
            IGraphicsDeviceManager manager = (IGraphicsDeviceManager)Services.GetService(typeof(IGraphicsDeviceManager));
            if (manager == null)
                throw new InvalidOperationException("No Graphics Device Manager");
            manager.CreateDevice();
            Initialize();

            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan lastReal = TimeSpan.Zero;
            GameTime gameTime = new GameTime();
            while (!exitRequested)
            {
                TimeSpan real = clock.Elapsed;
                gameTime.ElapsedRealTime = real - lastReal;
                gameTime.TotalRealTime = real;
                // Each pass of this loop runs Update exactly once. With a fixed step, game time
                // moves by TargetElapsedTime however much real time has passed, so a slow frame is
                // never caught up, unlike XNA, which runs extra Updates to catch up.
                gameTime.ElapsedGameTime = IsFixedTimeStep ? TargetElapsedTime : gameTime.ElapsedRealTime;
                gameTime.TotalGameTime += gameTime.ElapsedGameTime;
                lastReal = real;

                Update(gameTime);
                if (!exitRequested && manager.BeginDraw())
                {
                    Draw(gameTime);
                    manager.EndDraw();
                }
            }
        }

        public void Exit() { exitRequested = true; }

        protected virtual void Initialize()
        {
            foreach (IGameComponent component in new List<IGameComponent>(Components))
                component.Initialize();
            if (GraphicsDevice != null)
                LoadContent();
        }

        protected virtual void LoadContent() { }

        protected virtual void Update(GameTime gameTime)
        {
            // Every GameComponent is updated, in the order it sits in Components, unlike XNA,
            // which skips disabled components and sorts by UpdateOrder.
            foreach (IGameComponent component in new List<IGameComponent>(Components))
            {
                GameComponent updateable = component as GameComponent;
                if (updateable != null)
                    updateable.Update(gameTime);
            }
        }

        protected virtual void Draw(GameTime gameTime)
        {
            // Every DrawableGameComponent is drawn, in collection order, unlike XNA, which skips
            // invisible components and sorts by DrawOrder.
            foreach (IGameComponent component in new List<IGameComponent>(Components))
            {
                DrawableGameComponent drawable = component as DrawableGameComponent;
                if (drawable != null)
                    drawable.Draw(gameTime);
            }
        }

    }

    public interface IGraphicsDeviceManager
    {
        bool BeginDraw();
        void CreateDevice();
        void EndDraw();
    }

    public class GraphicsDeviceManager : IGraphicsDeviceService, IGraphicsDeviceManager
    {
        public GraphicsDeviceManager(Game game)
        {
            game.Services.AddService(typeof(IGraphicsDeviceManager), this);
            game.Services.AddService(typeof(IGraphicsDeviceService), this);
        }

        public GraphicsDevice GraphicsDevice { get; private set; }

        public bool SynchronizeWithVerticalRetrace { get; set; }

        /// <summary>The headless device has no display mode to change.</summary>
        public void ApplyChanges() { }

        void IGraphicsDeviceManager.CreateDevice()
        {
            PresentationParameters parameters = new PresentationParameters();
            parameters.BackBufferWidth = 800;
            parameters.BackBufferHeight = 600;
            GraphicsDevice = new GraphicsDevice(parameters);
        }

        bool IGraphicsDeviceManager.BeginDraw() { return GraphicsDevice != null; }

        void IGraphicsDeviceManager.EndDraw() { }

        /// <summary>
        /// None of these events is ever raised by this stub, unlike XNA, which raises DeviceCreated
        /// when it creates the device.
        /// </summary>
        public event EventHandler DeviceCreated;
        public event EventHandler DeviceDisposing;
        public event EventHandler DeviceReset;
        public event EventHandler DeviceResetting;
    }
}
