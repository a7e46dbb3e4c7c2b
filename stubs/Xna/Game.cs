// Stand-in for XNA 4.0: the game window and its loop, a Windows Forms form ticked about 60 times a second.
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Run wires the window's key events into Keyboard.held, applies the graphics settings and
    /// calls Initialize. A 1 ms timer then runs Update and Draw at most once per sixtieth of a
    /// second. GameTime is empty, unlike XNA's, which holds elapsed and total time.
    /// </summary>
    public class GameTime
    {
    }

    public class Game
    {
        internal Form window;
        internal GraphicsDeviceManager graphicsManager;
        private bool ticking;
        private Stopwatch clock = Stopwatch.StartNew();
        private long lastFrame;

        public ContentManager Content { get; private set; }
        public GraphicsDevice GraphicsDevice { get; private set; }

        public Game()
        {
            Content = new ContentManager();
            GraphicsDevice = new GraphicsDevice();
        }

        public void Run()
        {
            window = new Form();
            window.Text = GetType().Name;
            window.KeyDown += (sender, e) => Input.Keyboard.held.Add((Input.Keys)e.KeyCode);
            window.KeyUp += (sender, e) => Input.Keyboard.held.Remove((Input.Keys)e.KeyCode);
            window.Deactivate += (sender, e) => Input.Keyboard.held.Clear();
            graphicsManager.ApplyChanges();
            Initialize();

            Timer timer = new Timer();
            timer.Interval = 1;
            timer.Tick += (sender, e) => Tick();
            window.Shown += (sender, e) => timer.Start();
            window.FormClosed += (sender, e) => timer.Stop();
            Application.Run(window);
        }

        private void Tick()
        {
            long frame = clock.ElapsedMilliseconds * 60 / 1000;
            if (ticking || frame == lastFrame)
                return;
            lastFrame = frame;
            ticking = true;
            Update(new GameTime());
            Draw(new GameTime());
            ticking = false;
        }

        public void Exit()
        {
            if (window != null)
                window.Close();
        }

        protected virtual void Initialize()
        {
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void Update(GameTime gameTime)
        {
        }

        protected virtual void Draw(GameTime gameTime)
        {
        }
    }

    public class GraphicsDeviceManager
    {
        private Game game;

        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public bool IsFullScreen { get; set; }

        public GraphicsDeviceManager(Game game)
        {
            this.game = game;
            game.graphicsManager = this;
            // The default height is 600 here, whereas XNA 4.0 defaults to 800 by 480.
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
        }

        public void ApplyChanges()
        {
            Form window = game.window;
            if (window == null)
                return;
            window.FormBorderStyle = IsFullScreen ? FormBorderStyle.None : FormBorderStyle.FixedSingle;
            window.WindowState = IsFullScreen ? FormWindowState.Maximized : FormWindowState.Normal;
            window.ClientSize = new System.Drawing.Size(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }
    }
}
