/*
 * Runs the Player end to end on copies of the example demo. The first test keeps the example's
 * configuration and checks that the Player draws the script's texture and ends by itself when its
 * music has played. The second deletes the configuration, clicks through the default WinForms
 * launcher, checks the defaults the Player writes back, and then starts again with that file
 * switched to the Development launcher, which shows no form, to prove the file is read back.
 */
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace Talnetec.Tests
{
    public class PlayerTests
    {
        [Fact]
        public void PlaysTheDemoFolderUntilItsMusicEnds()
        {
            string dir = Player.CopyExample();
            Stopwatch watch = Stopwatch.StartNew();
            int drawn = 0;
            // The long form --demodir is used here; the option tests use -d.
            using (Process p = Player.Start("--demodir", dir))
            {
                // Polls every half second with a screenshot, up to 60 s; drawn keeps the best
                // texture count seen.
                while (!p.WaitForExit(500) && watch.Elapsed.TotalSeconds < 60)
                {
                    using (var shot = Player.Screenshot())
                        drawn = System.Math.Max(drawn, Player.TexturePixels(shot));
                }
                // False only when the loop stopped at its 60 s cap.
                Assert.True(p.HasExited, "the Player did not end by itself");
                Assert.Equal(0, p.ExitCode);
            }
            // The music is 4 s long; the Player ends when it is played.
            Assert.True(watch.Elapsed.TotalSeconds > 4);
            Assert.True(drawn > 1000, "no frame showed the script's texture: " + drawn);
            Assert.True(File.Exists(dir + "loading_screen.png"));
        }

        [Fact]
        public void FirstStartWithoutConfigurationWritesTheDefaultsAndPlaysThroughNull()
        {
            string dir = Player.CopyExample();
            // Deleting the configuration makes the Player start as on first use and write its
            // defaults.
            File.Delete(dir + "configuration.xml");
            // without the example's configuration the script names its texture itself
            File.WriteAllText(dir + "script.xml", File.ReadAllText(dir + "script.xml").Replace("<script>",
                "<script><textures><texture name=\"checker\"><filename>textures/checker.png</filename></texture></textures>"));
            var output = new StringBuilder();
            using (Process p = Player.Start(output, "--demodir", dir))
            {
                // The default WinForms launcher shows its form and the Player waits for go;
                // ClickGo blocks in xdotool until the form is visible.
                Player.ClickGo();   // the default launcher
                // Timed only after the click, so the 4 s check measures playing and not the wait
                // at the launcher form.
                Stopwatch watch = Stopwatch.StartNew();
                Assert.True(p.WaitForExit(60000), "the Player did not end by itself");
                Assert.Equal(0, p.ExitCode);
                Assert.True(watch.Elapsed.TotalSeconds > 4, "the 4 s music was not played");
            }
            // Directsound is expected to fail here, and the written configuration lists both
            // Directsound and Null.
            Assert.Contains("audio output Directsound failed", output.ToString());
            string written = File.ReadAllText(dir + "configuration.xml");
            Assert.Contains("<string>Directsound</string>", written);
            Assert.Contains("<string>Null</string>", written);
            Assert.Contains("<Launcher>dll/Talnetec.Launcher.WinForms.dll</Launcher>", written);

            // the second start reads it back: with the Development launcher no form waits for go
            File.WriteAllText(dir + "configuration.xml", written.Replace("Launcher.WinForms", "Launcher.Development"));
            // The Development launcher shows no form, so this run ends within 60 s by itself only
            // if the edited file was read.
            using (Process p = Player.Start("--demodir", dir))
            {
                Assert.True(p.WaitForExit(60000), "the second start did not read the configuration");
                Assert.Equal(0, p.ExitCode);
            }
        }
    }
}
