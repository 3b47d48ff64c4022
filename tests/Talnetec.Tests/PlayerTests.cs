using System.Diagnostics;
using System.IO;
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
            using (Process p = Player.Start("--demodir", dir))
            {
                while (!p.WaitForExit(500) && watch.Elapsed.TotalSeconds < 60)
                {
                    using (var shot = Player.Screenshot())
                        drawn = System.Math.Max(drawn, Player.TexturePixels(shot));
                }
                Assert.True(p.HasExited, "the Player did not end by itself");
                Assert.Equal(0, p.ExitCode);
            }
            // The music is 4 s long; the Player ends when it is played.
            Assert.True(watch.Elapsed.TotalSeconds > 4);
            Assert.True(drawn > 1000, "no frame showed the script's texture: " + drawn);
            Assert.True(File.Exists(dir + "loading_screen.png"));
        }
    }
}
