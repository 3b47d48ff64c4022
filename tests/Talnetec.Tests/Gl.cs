using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Threading;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using Talnetec.Core;
using Configuration = Talnetec.Core.Configuration;

namespace Talnetec.Tests
{
    /// <summary>
    /// One hidden GL window (compatibility context, as the Player asks for) shared by all tests. It
    /// lives on its own thread, since xunit may run tests on any thread: Run executes code there.
    /// </summary>
    static class Gl
    {
        public const int Width = 320, Height = 180;
        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        static Gl()
        {
            var thread = new Thread(() =>
            {
                var window = new GameWindow(Width, Height, GraphicsMode.Default, "tests", GameWindowFlags.Default,
                    DisplayDevice.Default, 2, 1, GraphicsContextFlags.Default);
                window.MakeCurrent();
                foreach (Action action in work.GetConsumingEnumerable())
                    action();
            });
            thread.IsBackground = true;
            thread.Start();
        }

        public static void Run(Action action)
        {
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    done.Set();
                });
                done.Wait();
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>A fresh demo folder and effect manager, as Core.Init and the Player leave them.</summary>
        public static string NewDemo()
        {
            Kak.DemoDir = Demo.NewFolder();
            Core.Core.EffectManager = new EffectManager();
            Configuration.get().viewPort = new Rectangle(0, 0, Width, Height);
            Configuration.get().TexturesLoadPath = new string[0];
            return Kak.DemoDir;
        }

        /// <summary>The RGBA bytes of a 2-D texture's first level.</summary>
        public static byte[] Pixels(Texture texture)
        {
            var data = new byte[texture.Width * texture.Height * 4];
            texture.Bind(0);
            GL.GetTexImage(TextureTarget.Texture2D, 0, PixelFormat.Rgba, PixelType.UnsignedByte, data);
            return data;
        }
    }
}
