// Stand-in for the XNA Framework 3.1 game loop (Game, GameTime, GameComponent,
// GraphicsDeviceManager). Run calls Initialize once, then Tick at 60 Hz real time until Exit; Tick
// runs one Update and one Draw with a fixed 1/60 s step and no waiting, for tests. There is no
// window, no variable time step, no frame skipping and no graphics adapter.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class GameTime
    {
        public TimeSpan ElapsedGameTime { get; internal set; }
        public TimeSpan TotalGameTime { get; internal set; }
    }

    public class GameComponent
    {
        public GameComponent(Game game)
        {
        }

        public virtual void Initialize()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }
    }

    public class Game : IDisposable
    {
        private static readonly TimeSpan Step = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        private readonly GameTime m_Time = new GameTime();
        private bool m_Initialized;
        private bool m_Exiting;

        public Game()
        {
            Content = new ContentManager();
            Components = new List<GameComponent>();
        }

        public ContentManager Content { get; private set; }
        public List<GameComponent> Components { get; private set; }
        public bool IsActive { get { return true; } }

        /// <summary>Initializes, then ticks at 60 frames a second of real time until Exit.</summary>
        public void Run()
        {
            Stopwatch clock = Stopwatch.StartNew();
            long frames = 0;
            while (!m_Exiting)
            {
                Tick();
                frames++;
                TimeSpan ahead = TimeSpan.FromTicks(Step.Ticks * frames) - clock.Elapsed;
                if (ahead > TimeSpan.Zero)
                    Thread.Sleep(ahead);
            }
        }

        /// <summary>One frame: Initialize on the first call, then Update and Draw with a 1/60 s step.</summary>
        public void Tick()
        {
            if (!m_Initialized)
            {
                m_Initialized = true;
                Initialize();
            }
            m_Time.ElapsedGameTime = Step;
            m_Time.TotalGameTime += Step;
            Update(m_Time);
            Draw(m_Time);
        }

        public void Exit()
        {
            m_Exiting = true;
        }

        protected virtual void Initialize()
        {
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        protected virtual void Update(GameTime gameTime)
        {
        }

        protected virtual void Draw(GameTime gameTime)
        {
        }

        public void Dispose()
        {
            UnloadContent();
        }
    }

    /// <summary>Creates the graphics device at once, with XNA's default 800x600 back buffer.</summary>
    public class GraphicsDeviceManager
    {
        public GraphicsDeviceManager(Game game)
        {
            GraphicsDevice = new GraphicsDevice(800, 600);
        }

        public GraphicsDevice GraphicsDevice { get; private set; }
        public bool IsFullScreen { get; set; }
    }
}
