// Stand-in for the Microsoft XNA Framework 3.1: the game loop and its components, run without a
// window. Run() paces frames in real time and lets a person play pad one from the terminal;
// Tick() runs one frame at once, so tests can step a game.
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }

    public class GameTime
    {
        public TimeSpan ElapsedGameTime { get; private set; }

        public GameTime(TimeSpan elapsedGameTime)
        {
            ElapsedGameTime = elapsedGameTime;
        }
    }

    public class Game : IDisposable
    {
        /// <summary>
        /// Every frame is a fixed 1/60 s, as with XNA's fixed time step.
        /// </summary>
        private static readonly TimeSpan FrameTime = TimeSpan.FromTicks(166667);
        private bool _exiting;
        internal bool Initialized;
        internal GraphicsDeviceManager DeviceManager;

        public GameComponentCollection Components { get; private set; }
        public ContentManager Content { get; private set; }
        public GraphicsDevice GraphicsDevice { get { return DeviceManager.GraphicsDevice; } }
        public bool IsActive { get { return true; } }

        public Game()
        {
            Components = new GameComponentCollection(this);
            Content = new ContentManager();
        }

        /// <summary>
        /// Runs frames until Exit is called, reading the terminal between them.
        /// </summary>
        public void Run()
        {
            ConsolePad console = new ConsolePad();
            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan nextFrame = TimeSpan.Zero;
            while (!_exiting)
            {
                console.ReadKeys();
                Tick();
                console.Print(GraphicsDevice.LastFrame);
                nextFrame += FrameTime;
                TimeSpan wait = nextFrame - clock.Elapsed;
                if (wait > TimeSpan.Zero)
                {
                    Thread.Sleep(wait);
                }
            }
        }

        /// <summary>
        /// Runs one frame, Update then Draw, initializing the game first when needed.
        /// </summary>
        public void Tick()
        {
            if (!Initialized)
            {
                Initialize();
                Initialized = true;
            }
            GameTime gameTime = new GameTime(FrameTime);
            Update(gameTime);
            Draw(gameTime);
            GraphicsDevice.Present();
        }

        public void Exit()
        {
            _exiting = true;
        }

        protected virtual void Initialize()
        {
            foreach (GameComponent component in Components)
            {
                component.Initialize();
            }
            LoadContent();
        }

        protected virtual void LoadContent() { }

        protected virtual void Update(GameTime gameTime)
        {
            foreach (GameComponent component in Components)
            {
                component.Update(gameTime);
            }
        }

        protected virtual void Draw(GameTime gameTime)
        {
            foreach (DrawableGameComponent component in Components.OfType<DrawableGameComponent>().OrderBy(c => c.DrawOrder))
            {
                component.Draw(gameTime);
            }
        }

        /// <summary>
        /// The stand-in holds no device or window, so there is nothing to release.
        /// </summary>
        public void Dispose() { }
    }

    /// <summary>
    /// A component added after the game has started is initialized at once, as in XNA.
    /// </summary>
    public class GameComponentCollection : Collection<GameComponent>
    {
        private Game _game;

        internal GameComponentCollection(Game game)
        {
            _game = game;
        }

        protected override void InsertItem(int index, GameComponent item)
        {
            base.InsertItem(index, item);
            if (_game.Initialized)
            {
                item.Initialize();
            }
        }
    }

    public class GameComponent
    {
        public Game Game { get; private set; }

        public GameComponent(Game game)
        {
            Game = game;
        }

        public virtual void Initialize() { }
        public virtual void Update(GameTime gameTime) { }
    }

    public class DrawableGameComponent : GameComponent
    {
        public int DrawOrder { get; set; }
        public bool Visible { get; set; }
        public GraphicsDevice GraphicsDevice { get { return Game.GraphicsDevice; } }

        public DrawableGameComponent(Game game) : base(game)
        {
            Visible = true;
        }

        public override void Initialize()
        {
            LoadContent();
        }

        protected virtual void LoadContent() { }
        public virtual void Draw(GameTime gameTime) { }
    }

    /// <summary>
    /// Makes the game's device on first use, with the preferred back buffer size.
    /// </summary>
    public class GraphicsDeviceManager
    {
        private GraphicsDevice _device;
        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }

        public GraphicsDeviceManager(Game game)
        {
            game.DeviceManager = this;
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
        }

        public GraphicsDevice GraphicsDevice
        {
            get
            {
                if (_device == null)
                {
                    _device = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight);
                }
                return _device;
            }
        }
    }
}
