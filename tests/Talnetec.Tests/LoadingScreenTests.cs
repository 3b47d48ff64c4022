using System.Diagnostics;
using System.Drawing;
using System.Threading;
using OpenTK.Graphics.OpenGL;
using Talnetec.Core;
using Xunit;
using Configuration = Talnetec.Core.Configuration;

namespace Talnetec.Tests
{
    public class LoadingScreenTests
    {
        [Fact]
        public void LogWritesDrawTheProgressBarOverTheLoadingImage()
        {
            Gl.Run(() =>
            {
                string dir = Gl.NewDemo();
                using (var image = new Bitmap(16, 16))
                {
                    using (Graphics g = Graphics.FromImage(image)) g.Clear(Color.Blue);
                    image.Save(dir + "loading.png");
                }
                Configuration c = Configuration.get();
                c.LoadingImage = "loading.png";
                c.Progresscount = 10;
                c.Indicator = new RectangleF(0f, 0.4f, 1f, 0.2f);
                c.IndicatorColor = new float[] { 1, 0, 0, 1 };

                var screen = new LoadingScreen();
                string info = null;
                int swaps = 0;
                byte[] pixels = new byte[Gl.Width * Gl.Height * 4];
                // the first redraw is checked; on a slow machine a later write may redraw too
                screen.InfoStringCallback += (s, e) => info = info ?? e.Info;
                screen.SwapBuffersCallback += (s, e) =>
                {
                    if (swaps++ == 0)
                        GL.ReadPixels(0, 0, Gl.Width, Gl.Height, PixelFormat.Rgba, PixelType.UnsignedByte, pixels);
                };
                int before = Logger.ptl.NrEvents;
                Thread.Sleep(100);   // the screen redraws at most every 60 ms: the next write redraws
                Logger.get("loading test").TraceEvent(TraceEventType.Information, 0, "loaded something");
                screen.DoneLoading();
                int drawn = swaps;
                Thread.Sleep(100);
                Logger.get("loading test").TraceEvent(TraceEventType.Information, 0, "after loading");

                Assert.True(drawn > 0, "no redraw");
                Assert.Equal(drawn, swaps);
                // drawn on the event's first write (its header), as Progresscount 10 counts it
                float percent = 100f * (before + 1) / 10f;
                Assert.Equal(string.Format("Loading - {0}% -", percent), info);
                // left of the bar's end: red over the image; below the bar: the blue image
                int bar = ((Gl.Height / 2) * Gl.Width + 1) * 4, below = ((Gl.Height / 8) * Gl.Width + 1) * 4;
                Assert.True(pixels[bar] > 200 && pixels[bar + 2] < 50, "no bar");
                Assert.True(pixels[below + 2] > 200 && pixels[below] < 50, "no loading image");
            });
        }
    }
}
