/*
 * Plays a demo timed by its music and can also render it offline to numbered PNG frames. Main
 * reads the command line in two passes and loads the configuration. It then loads a launcher
 * assembly whose IConfigurationProvider finishes the settings, picks a device, resolution and
 * pixel format, and runs the window. OnLoad calls TakeOff, which needs the live GL context, loads
 * the script behind a loading screen and unpauses the music. Each OnRenderFrame uses the music
 * position as the timeline, draws the effects, and either swaps at once or averages several
 * samples in the accumulation buffer first. The static frameCounter is shared by Main, the render
 * loop and the capture code.
 */
using System;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Talnetec.Core;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;
using Application = System.Windows.Forms.Application;

namespace Talnetec.Player
{
    using Core = Talnetec.Core.Core;
    using Configuration = Talnetec.Core.Configuration;

    /// <summary>
    /// The window class is also the program's entry point; a render frame here is one sample, and
    /// with motion blur several samples make one shown or saved frame.
    /// </summary>
    public class KickStart : OpenTK.GameWindow
    {
        TraceSource console = Logger.get("KickStart");
        /// <summary>
        /// Static so that Main can seed it from --captureCounter before the window exists; it
        /// counts render calls, not output frames.
        /// </summary>
        static int frameCounter = 0;
        /// <summary>
        /// Set by Escape or by the music finishing, and acted on only at the start of the next
        /// OnRenderFrame.
        /// </summary>
        bool die = false;
        /// <summary>
        /// Ring buffer of RenderFrequency samples; the title shows their mean over all 400 slots,
        /// so unfilled zero slots pull it down for the first 400 frames.
        /// </summary>
        float[] fpses = new float[400];
        TimeSpan old = new TimeSpan();
        /// <summary>
        /// Counts frames on which the music position did not move since the previous frame,
        /// compared through old; it is shown in the title.
        /// </summary>
        int same = 0;
        /// <summary>
        /// Starting at 10 makes the first blurred frame return at once when MotionBlurFrames is 10
        /// or less; after that each cycle accumulates exactly MotionBlurFrames samples.
        /// </summary>
        int accumCount = 10;

        public KickStart(DisplayResolution @reso, GraphicsMode @mode, GameWindowFlags flags, DisplayDevice @device)
            : base(@reso.Width, @reso.Height, @mode, "The shit is coming out now", flags, @device, 2, 1, GraphicsContextFlags.Default)
        {
            // Only the first character of the version string is parsed, so "1.5 ..." gives 1 and
            // throws, while "2.1 ..." or "4.6 ..." passes.
            var ver = GL.GetString(StringName.Version);
            int verInt;

            if (int.TryParse(ver.Substring(0, 1), out verInt) && verInt < 2)
            {
                throw new Error("OpenGL version too low: " + verInt + " (" + ver + ") Want at least 2.1");
            }

            VSync = VSyncMode.On;
            Context.SwapInterval = 1;
            Configuration.get().Device = @device;
            console.TraceInformation("Loading GameWindow");
            // Core gets the same keyboard device that the window's own KeyDown handler listens to.
            Core.KeyboardDevice = Keyboard;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            Core.Music.Stop();
        }

        protected override void OnResize(EventArgs e)
        {
            console.TraceInformation("got onresizeevent on video :" + e);
            // Viewport height comes from width and aspect ratio, e.g. width 1280 at 1.7778 gives
            // 720; in an 800-high window Y becomes (800-720)/2 = 40, centering the picture with
            // bars above and below.
            int height = (int)Math.Round(this.Width / Configuration.get().AspectRatio);

            Debug.Assert(Width > 0, "width must not be negative");
            Debug.Assert(Height > 0, "height must not be negative");

            Configuration.get().viewPort.Y = (Height - height) / 2;
            console.TraceInformation("after ratio correction :{0}x{1} xpos {2}", Width,
                                     height, Configuration.get().viewPort.Y);
            Configuration.get().ResizeEventHandler(this, Width, height);
            // Runs after ResizeEventHandler so the viewport it sets reflects whatever that handler
            // stored.
            GL.Viewport(Configuration.get().viewPort);
        }

        protected override void OnRenderFrame(FrameEventArgs e)
        {
            if (Core.Music.FinishedPlaying)
            {
                die = true;
            }
            if (die)
            {
                Core.Music.Stop();
                Exit();
                return;
            }
            // In capture mode time is driven by the frame count instead of playback: 30 output
            // frames per second, each made of MotionBlurFrames samples. With 4 blur frames,
            // frameCounter 120 sets the position to 1 second.
            if (Configuration.get().capture)
            {
                int fakeFrameRate = Configuration.get().MotionBlurFrames;
                fakeFrameRate = (fakeFrameRate == 0) ? 1 : fakeFrameRate;
                Core.Music.Pos = TimeSpan.FromSeconds(frameCounter / (30.0 * fakeFrameRate));
            }

            // music playback
            if (Core.Music.Pos.Ticks == old.Ticks)
                same++;
            old = Core.Music.Pos;
            TimeSpan time = Core.Music.Pos;

            // rendering
            Core.EffectManager.Draw(time);

            // fps title
            fpses[frameCounter % fpses.Length] = (float)this.RenderFrequency;
            float f = 0;
            foreach (float t in fpses)
                f += t;
            // Truncated to a whole number so the title shows an integer rate.
            f = (int)(f / fpses.Length);
            Title = string.Format("Seconds: {0,-20}Time: {1,-20}FPS:{2} {3} {4}", Core.Music.Pos.TotalSeconds, time, f, same, Context.SwapInterval);

            if (Configuration.get().MotionBlurFrames != 0)
            {
                // Each sample is added at weight 1/MotionBlurFrames, so a full cycle sums to the
                // average of its samples.
                GL.Accum(AccumOp.Accum, 1.0f / Configuration.get().MotionBlurFrames);
                if (accumCount >= Configuration.get().MotionBlurFrames)
                {
                    // When accumCount equals MotionBlurFrames the integer quotient is 1, so the
                    // averaged image is returned unscaled before the swap and the buffer is
                    // cleared for the next cycle.
                    GL.Accum(AccumOp.Return, (Configuration.get().MotionBlurFrames / accumCount));
                    if (Configuration.get().capture)
                    {
                        captureNow();
                    }

                    Context.SwapBuffers();
                    GL.Clear(ClearBufferMask.AccumBufferBit);
                    accumCount = 0;
                }
                accumCount++;
            }
            else
            {
                if (Configuration.get().capture)
                {
                    captureNow();
                }

                Context.SwapBuffers();
            }
            frameCounter++;
        }

        void captureNow()
        {
            // Audio is muted while capturing because the position is set for each frame and
            // playback no longer matches real time.
            Core.Music.Volume = 0;
            using (var bitmap = Util.GrabScreenshot(this.Width, this.Height))
            {
                int fakeFrameRate = Configuration.get().MotionBlurFrames;
                fakeFrameRate = (fakeFrameRate == 0) ? 1 : fakeFrameRate;

                // The file number is the output frame, i.e. the sample counter divided by the blur
                // count: frameCounter 8 with 4 blur frames gives capture_00002.png.
                string path = string.Format(Kak.DemoDir + "/capture/capture_{0:00000}.png",
                                            frameCounter / fakeFrameRate);
                console.TraceInformation(path);
                bitmap.Save(path, ImageFormat.Png);
            }
        }

        private void Keyboard_KeyDown(object s, KeyboardKeyEventArgs key)
        {
            KeyboardDevice state = (KeyboardDevice)s;
            console.TraceInformation("key {0}", key);
            // Alt+Enter toggles fullscreen; the display mode is switched or restored only when
            // both a device and a resolution were configured, otherwise only the window state
            // changes.
            if ((state[OpenTK.Input.Key.AltLeft] || state[OpenTK.Input.Key.AltRight]) && state[OpenTK.Input.Key.Enter])
            {
                if (WindowState == WindowState.Fullscreen)
                {
                    if (Configuration.get().Device != null && Configuration.get().Resolution != null)
                    {
                        Configuration.get().Device.RestoreResolution();
                    }
                    WindowState = WindowState.Normal;
                }
                else
                {
                    if (Configuration.get().Device != null && Configuration.get().Resolution != null)
                    {
                        Configuration.get().Device.ChangeResolution(Configuration.get().Resolution);
                    }
                    WindowState = WindowState.Fullscreen;
                }
            }
            switch (key.Key)
            {
                case OpenTK.Input.Key.Escape:
                    die = true;
                    console.TraceInformation("die die");
                    break;
                case OpenTK.Input.Key.Left:
                    // Arrow keys seek the music, and since the music position is the timeline, the
                    // demo jumps with it.
                    Core.Music.Pos -= TimeSpan.FromSeconds(1);
                    break;
                case OpenTK.Input.Key.Right:
                    Core.Music.Pos += TimeSpan.FromSeconds(1);
                    break;
                case OpenTK.Input.Key.Up:
                    Core.Music.Pos -= TimeSpan.FromSeconds(10);
                    break;
                case OpenTK.Input.Key.Down:
                    Core.Music.Pos += TimeSpan.FromSeconds(10);
                    break;
                case OpenTK.Input.Key.V:
                    // Toggles vsync between 0 and 1: Abs(1-1) is 0 and Abs(0-1) is 1.
                    Context.SwapInterval = Math.Abs(Context.SwapInterval - 1);
                    break;
                case OpenTK.Input.Key.Enter:
                    break;

            }
        }

        protected override void OnLoad(EventArgs e)
        {
            try
            {
                base.OnLoad(e);
                Title = "Get ready for the launch!";
                TakeOff();
            }
            catch (Exception err)
            {
                // Any failure while loading is rethrown wrapped in the project's Error type.
                throw new Error(err);
            }
        }

        protected override void OnUnload(EventArgs e)
        {
            // Textures are destroyed before the base unload runs.
            TextureManager.DestroyAllTextures();
            base.OnUnload(e);
        }

        public void TakeOff()
        {
            // Called from OnLoad, after the window and its GL context exist, which this
            // initialization needs.
            Core.InitAfterGLContextCreation();
            if (Configuration.get().FullScreen)
            {
                // Through OpenTK, not user32's ShowCursor, which exists on Windows only.
                CursorVisible = false;
            }

            LoadingScreen loadingScreen = new LoadingScreen();
            // These callbacks let the loading screen pump window events, show progress in the
            // title and present its frames while the script loads.
            loadingScreen.ProcessEventsCallback += new EventHandler<EventArgs>(loadingScreen_ProcessEventsCallback);
            loadingScreen.InfoStringCallback += new EventHandler<InfoStringEventArgs>(loadingScreen_InfoStringCallback);
            loadingScreen.SwapBuffersCallback += new EventHandler<EventArgs>(loadingScreen_SwapBuffersCallback);
            // The key handler is attached before the script loads, so Escape and seeking already
            // work during loading.
            Keyboard.KeyDown += new EventHandler<KeyboardKeyEventArgs>(Keyboard_KeyDown);

            Core.LoadScript("script.xml");
            loadingScreen.DoneLoading();

            // Music starts only once loading is done, so the timeline begins at the finished load.
            Core.Music.Pause = false;
        }
        void loadingScreen_SwapBuffersCallback(object sender, EventArgs e)
        {
            SwapBuffers();
        }
        void loadingScreen_InfoStringCallback(object sender, InfoStringEventArgs e)
        {
            Title = e.Info;
        }
        void loadingScreen_ProcessEventsCallback(object sender, EventArgs e)
        {
            ProcessEvents();
        }

        [STAThread]
        public static void Main(string[] arguments)
        {
            TraceSource tr = Logger.get("Main");

            // Invariant culture keeps number parsing and formatting, such as the seconds in the
            // title, the same on every machine.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Thread.CurrentThread.Name = "MainThread";

            Application.SetCompatibleTextRenderingDefault(true);

            // First pass: --kak and --demodir must be handled before Configuration.Load, so that
            // the configuration itself comes from the archive or the demo folder.
            for (int i = 0; i < arguments.Length; ++i)
            {
                switch (arguments[i])
                {
                    case "-d":
                    case "--demodir":
                        // Options that take a value read the next argument; given as the last
                        // argument they throw IndexOutOfRangeException.
                        Kak.DemoDir = arguments[i + 1];
                        ++i;
                        break;
                    case "--kak":
                        {
                            Kak.LoadOnlyFromKak = true;
                            Kak.OpenKakFile(arguments[i + 1]);
                            tr.TraceInformation("Loading everything from `{0}`", arguments[i + 1]);
                            ++i;
                        }
                        break;
                }
            }
            // Reads the configuration after the first pass, then the second pass applies the
            // remaining options on top of it.
            Configuration.Load();
            for (int i = 0; i < arguments.Length; ++i)
            {
                switch (arguments[i])
                {
                    case "--captureCounter":
                        Configuration.get().capture = true;
                        frameCounter = int.Parse(arguments[i + 1]);
                        tr.TraceInformation("cc:" + frameCounter);
                        // The given value is an output-frame number. It is scaled to sample frames
                        // so that capture restarts at that frame; without blur one sample is one frame.
                        frameCounter *= Math.Max(1, Configuration.get().MotionBlurFrames);
                        i++;
                        break;
                    case "-f":
                    case "--fullscreen":
                        Configuration.get().FullScreen = arguments[i + 1] == "true";
                        i++;
                        break;
                    case "-d":
                    case "--demodir":
                        // Handled in the first pass; only its value is skipped here.
                        ++i;
                        break;
                    case "--extract":
                        {
                            Kak.OpenKakFile(arguments[i + 1]);
                            tr.TraceInformation("Dumping everything from `{0}` to KakDump", arguments[i + 1]);
                            // Extraction ends the program here, before any launcher or window is
                            // loaded.
                            Kak.Extract("KakDump");
                            return;
                        }
                    case "--kak":
                        {
                            ++i;
                        }
                        break;
                    default:
                        // Every option not listed in this pass, including any mistyped one, stops
                        // the program.
                        throw new Error("unknown command line option :" + arguments[i]);
                }
            }
            tr.TraceInformation("attempting to load: " + Configuration.get().Launcher);
            Assembly asm;
            try
            {
                asm = Util.LoadAssembly(Configuration.get().Launcher);
            }
            catch (Exception)
            {
                throw new Error("dll not found : " + Configuration.get().Launcher);
            }
            Type[] types = asm.GetTypes();
            IConfigurationProvider p = null;
            foreach (var j in types)
            {
                // Every type implementing IConfigurationProvider is instantiated, and the last one
                // found is the one used.
                if (j.GetInterface("Talnetec.Core.IConfigurationProvider") != null)
                {
                    p = (IConfigurationProvider)Activator.CreateInstance(j);
                }
            }
            if (p == null)
            {
                throw new Error("dll from launcher does not contain a launcher thingy " + Configuration.get().Launcher);
            }

            // The provider runs after the command-line options have been applied.
            p.SetConfiguration();

            if (Configuration.get().capture)
            {
                // The capture folder is made before any frame is saved, since captureNow writes
                // into it directly.
                Directory.CreateDirectory(Kak.DemoDir + "/capture");
            }

            Core.Init();

            GameWindowFlags flags = Configuration.get().FullScreen ? GameWindowFlags.Fullscreen : GameWindowFlags.Default;
            DisplayDevice device = Configuration.get().Device;

            if (device == null)
            {
                device = DisplayDevice.Default;
            }

            DisplayResolution reso = Configuration.get().Resolution;

            if (reso == null)
            {
                // With no configured resolution, the device's mode closest to the viewport size at
                // 32 bits per pixel and 75 Hz is chosen.
                reso = device.SelectResolution(Configuration.get().viewPort.Width, Configuration.get().viewPort.Height, 32, 75.0f);
            }

            int fsaa = Configuration.get().Fsaa;
            // 32-bit color, 24-bit depth, no stencil, the configured FSAA samples, a 32-bit
            // accumulation buffer that the motion blur's GL.Accum calls use, and double buffering.
            GraphicsMode mode = new GraphicsMode(new ColorFormat(32), 24, 0, fsaa, new ColorFormat(32), 2);

            using (KickStart ks = new KickStart(reso, mode, flags, device))
            {
                // Run blocks until Exit is called; the using block then disposes the window.
                ks.Run();
            }
        }
    }
}
