using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Talnetec.Tests
{
    public class MainTests
    {
        /// <summary>Starts Talnetec.Main.exe on a copy of the example and waits for a frame of its script.</summary>
        static Process StartOnExample(string dir)
        {
            return WaitForTheScript(Player.StartMain("-d", dir));
        }

        static Process WaitForTheScript(Process p)
        {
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
        public void TheLoadingBarAndTheCountWrittenBackFollowTheCoresLogWrites()
        {
            string dir = Player.CopyExample();
            File.WriteAllText(dir + "configuration.xml", File.ReadAllText(dir + "configuration.xml").Replace("</Title>",
                "</Title><Progresscount>10</Progresscount><IndicatorColor><float>0</float><float>1</float><float>0</float><float>1</float></IndicatorColor>"));
            // each expression that does not compile is an error event in the Core's log; then
            // loading waits for the texture that the test writes into a pipe
            string layers = "";
            for (int i = 0; i < 8; i++)
                layers += "<effect type=\"Layer\" name=\"broken" + i + "\" start=\"0\" stop=\"1\"><parameter name=\"texture\" type=\"texture\" value=\"checker\" />"
                    + "<parameter name=\"alpha\" type=\"function\" value=\"t + " + i + " +\" /></effect>";
            File.WriteAllText(dir + "script.xml", File.ReadAllText(dir + "script.xml").Replace("<effects>", "<effects>" + layers)
                .Replace("</effects>", "</effects><textures><texture name=\"wait\"><filename>wait.png</filename></texture></textures>"));
            Process.Start("mkfifo", dir + "wait.png").WaitForExit();
            using (Process p = Player.StartMain("-d", dir))
            {
                int bar = 0;
                Stopwatch watch = Stopwatch.StartNew();
                while (bar == 0 && !p.HasExited && watch.Elapsed.TotalSeconds < 60)
                    bar = Pixels(Color.Lime);
                if (bar == 0) p.Kill();   // it waits for the pipe
                Assert.True(bar > 0, "no loading bar");
                File.WriteAllBytes(dir + "wait.png", File.ReadAllBytes(dir + "textures/checker.png"));
                WaitForTheScript(p);
                Player.Key(p, "Escape");
                Assert.True(p.WaitForExit(10000), "Escape did not end Main");
            }
            int count = int.Parse(Regex.Match(File.ReadAllText(dir + "configuration.xml"), "<Progresscount>([0-9]+)</Progresscount>").Groups[1].Value);
            Assert.True(count > 1, "Progresscount " + count);
        }

        /// <summary>How many pixels of a screenshot have exactly this colour.</summary>
        static int Pixels(Color color)
        {
            int n = 0;
            using (var shot = Player.Screenshot())
                for (int y = 0; y < shot.Height; y++)
                    for (int x = 0; x < shot.Width; x++)
                        if (shot.GetPixel(x, y).ToArgb() == color.ToArgb()) n++;
            return n;
        }

        static bool EditorShown()
        {
            return Player.Xdotool("search --onlyvisible --name ^Editor$") != "";
        }

        [Fact]
        public void ETogglesTheEditorWithOneTimelineCellPerEffect()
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
                        cells = Pixels(Color.Thistle);
                    // The grid is 40 px wide (4 s of music): one cell, 24 px high, is at most 39 x 24.
                    Assert.True(cells > 39 * 24, "the Editor's timeline shows fewer than the script's two effects: " + cells);

                    foreach (bool shown in new[] { false, true })
                    {
                        Player.Key(p, "e");
                        watch.Restart();
                        while (EditorShown() != shown && watch.Elapsed.TotalSeconds < 30) Thread.Sleep(200);
                        Assert.True(EditorShown() == shown, shown ? "the third E did not show the Editor" : "the second E left the Editor on screen");
                    }
                }
                finally
                {
                    p.Kill();
                }
            }
        }
    }
}
