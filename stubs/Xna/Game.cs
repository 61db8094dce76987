// Stand-in for the Microsoft XNA Framework 4.0 (not served by any registry): the game loop, its window and the
// graphics device manager, run on Windows Forms (a hidden game window, a timer on the UI thread).
using System;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class GameTime
    {
        internal GameTime(TimeSpan elapsedGameTime)
        {
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan ElapsedGameTime { get; private set; }
    }

    public class GameWindow
    {
        internal GameWindow(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; private set; }
    }

    public class Game
    {
        private const int TICK_INTERVAL = 16; //ms, about 60 frames a second

        private readonly Form window = new Form { ShowInTaskbar = false, Text = "Game" };
        private ApplicationContext loop;
        private Exception failure;
        private bool inTick;
        internal GraphicsDeviceManager graphicsDeviceManager;

        public Game()
        {
            Window = new GameWindow(window.Handle);
            Content = new ContentManager();
        }

        public GameWindow Window { get; private set; }
        public ContentManager Content { get; private set; }
        public bool IsMouseVisible { get; set; }

        public GraphicsDevice GraphicsDevice
        {
            get { return graphicsDeviceManager == null ? null : graphicsDeviceManager.GraphicsDevice; }
        }

        /// <summary>
        /// True while a form of this application is the active window.
        /// </summary>
        public bool IsActive
        {
            // Unlike XNA, where IsActive follows the focus of the game's own window, the main form
            // being active also counts here.
            get { return Form.ActiveForm != null; }
        }

        /// <summary>
        /// Creates the device, shows the game window, initializes the game and ticks Update and Draw until Exit().
        /// </summary>
        public void Run()
        {
            loop = new ApplicationContext();
            graphicsDeviceManager.CreateDevice();
            window.Show();
            //a game that hides its window while it is being shown: Mono maps the window after VisibleChanged, so hide it again
            if (!window.Visible) { window.Visible = true; window.Visible = false; }
            Initialize();

            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan last = TimeSpan.Zero;
            using (Timer timer = new Timer { Interval = TICK_INTERVAL })
            {
                timer.Tick += delegate
                {
                    if (inTick || loop == null) return; //Application.DoEvents() inside a tick must not start another one
                    inTick = true;
                    try
                    {
                        TimeSpan now = clock.Elapsed;
                        // Elapsed time is measured between timer ticks, so it varies with the
                        // timer. XNA's default fixed time step instead passes 1/60 s to Update.
                        // This GameTime also has no TotalGameTime.
                        GameTime gameTime = new GameTime(now - last);
                        last = now;
                        Update(gameTime);
                        Draw(gameTime);
                    }
                    catch (Exception e)
                    {
                        failure = e;
                        Exit();
                    }
                    finally
                    {
                        inTick = false;
                    }
                };
                timer.Start();
                if (loop != null) Application.Run(loop); //unless Exit() came while initializing
            }
            UnloadContent();
            if (failure != null) ExceptionDispatchInfo.Capture(failure).Throw();
        }

        public void Exit()
        {
            ApplicationContext running = loop;
            loop = null;
            if (running != null) running.ExitThread();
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
    }

    public class GraphicsDeviceInformation
    {
        public PresentationParameters PresentationParameters { get; set; }
    }

    public class PreparingDeviceSettingsEventArgs : EventArgs
    {
        public PreparingDeviceSettingsEventArgs(GraphicsDeviceInformation graphicsDeviceInformation)
        {
            GraphicsDeviceInformation = graphicsDeviceInformation;
        }

        public GraphicsDeviceInformation GraphicsDeviceInformation { get; private set; }
    }

    public class GraphicsDeviceManager
    {
        private readonly Game game;

        public GraphicsDeviceManager(Game game)
        {
            this.game = game;
            game.graphicsDeviceManager = this;
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 480;
        }

        public event EventHandler<PreparingDeviceSettingsEventArgs> PreparingDeviceSettings;

        public GraphicsDevice GraphicsDevice { get; private set; }
        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        /// <summary>
        /// IsFullScreen is stored but never read in this stub, so nothing switches to full screen,
        /// unlike XNA, where ApplyChanges applies it.
        /// </summary>
        public bool IsFullScreen { get; set; }

        public void ApplyChanges()
        {
            if (GraphicsDevice == null) return; //Run() creates the device with the preferred size
            GraphicsDevice.PresentationParameters.BackBufferWidth = PreferredBackBufferWidth;
            GraphicsDevice.PresentationParameters.BackBufferHeight = PreferredBackBufferHeight;
            GraphicsDevice.Viewport = new Viewport(0, 0, PreferredBackBufferWidth, PreferredBackBufferHeight);
        }

        internal void CreateDevice()
        {
            GraphicsDeviceInformation information = new GraphicsDeviceInformation
            {
                PresentationParameters = new PresentationParameters
                {
                    BackBufferWidth = PreferredBackBufferWidth,
                    BackBufferHeight = PreferredBackBufferHeight,
                    DeviceWindowHandle = game.Window.Handle
                }
            };
            if (PreparingDeviceSettings != null) PreparingDeviceSettings(this, new PreparingDeviceSettingsEventArgs(information));
            GraphicsDevice = new GraphicsDevice(information.PresentationParameters);
        }
    }
}
