using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using Xunit;

namespace Talnetec.Tests
{
    public class MainTests
    {
        /// <summary>Starts Talnetec.Main.exe on a copy of the example and waits for a frame of its script.</summary>
        static Process StartOnExample(string dir)
        {
            Process p = Player.StartMain("-d", dir);
            Stopwatch watch = Stopwatch.StartNew();
            int drawn = 0;
            while (drawn <= 1000 && !p.HasExited && watch.Elapsed.TotalSeconds < 60)
                using (var shot = Player.Screenshot())
                    drawn = Player.TexturePixels(shot);
            Assert.True(drawn > 1000, "no frame showed the script's texture: " + drawn);
            return p;
        }

        [Fact]
        public void PlaysTheDemoFolderUntilEscapeAndWritesBackTheLogCount()
        {
            string dir = Player.CopyExample();
            using (Process p = StartOnExample(dir))
            {
                Player.Key(p, "Escape");
                Assert.True(p.WaitForExit(10000), "Escape did not end Main");
                Assert.Equal(0, p.ExitCode);
            }
            // The example names no count: the run writes the count of log writes for the next bar.
            Assert.Matches("<Progresscount>[0-9]+</Progresscount>", File.ReadAllText(dir + "configuration.xml"));
        }

        [Fact]
        public void EOpensTheEditorWithOneTimelineCellPerEffect()
        {
            using (Process p = StartOnExample(Player.CopyExample()))
            {
                try
                {
                    Player.Key(p, "e");
                    int cells = 0;
                    Stopwatch watch = Stopwatch.StartNew();
                    // The Editor paints from Main's render loop: poll until its timeline shows.
                    while (cells <= 39 * 24 && watch.Elapsed.TotalSeconds < 30)
                    {
                        cells = 0;
                        using (var shot = Player.Screenshot())
                            for (int y = 0; y < shot.Height; y++)
                                for (int x = 0; x < shot.Width; x++)
                                    if (shot.GetPixel(x, y).ToArgb() == Color.Thistle.ToArgb()) cells++;
                    }
                    // The grid is 40 px wide (4 s of music): one cell, 24 px high, is at most 39 x 24.
                    Assert.True(cells > 39 * 24, "the Editor's timeline shows fewer than the script's two effects: " + cells);
                }
                finally
                {
                    p.Kill();
                }
            }
        }
    }
}
