/*
 * Drives the built Player as a separate process through its command-line options and keys, and
 * checks what each run leaves on disk, shows on the X screen or writes in its window title. Each
 * test works in a fresh copy of the example demo from Player.CopyExample, so captures,
 * configuration edits and archives from one run do not reach another. The archive test first
 * builds a Kak archive in this process, by setting Kak's static members before loading each file,
 * and only then plays and extracts it with the Player. Waits are capped at 60 seconds, so a hung
 * Player fails its test instead of blocking the suite.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Talnetec.Core;
using Xunit;
using Configuration = Talnetec.Core.Configuration;

namespace Talnetec.Tests
{
    /// <summary>The Player's command-line options and keys, as a user runs them.</summary>
    public class PlayerOptionTests
    {
        [Fact]
        public void KakArchivePlaysWithNothingElseOnDiskAndExtractDumpsIt()
        {
            // The archive of every file of the example, written by Kak.DumpLoadedFiles from what Kak loaded.
            string src = Player.CopyExample();
            // Kak is driven through static members, so any open archive is closed, loading from
            // disk is allowed, DemoDir points at the copy and LoadedFiles is emptied, leaving the
            // dump holding only the files loaded below.
            Kak.CloseKakFile();
            Kak.LoadOnlyFromKak = false;
            Kak.DemoDir = src;
            Kak.LoadedFiles.Clear();
            Configuration.Load(); // writes the loading image
            // Listed after Configuration.Load so that the loading image it writes is archived too;
            // the folder path ends with a separator, so Substring(src.Length) leaves plain
            // relative paths.
            string[] files = Directory.GetFiles(src, "*", SearchOption.AllDirectories).Select(f => f.Substring(src.Length)).ToArray();
            foreach (string f in files)
                Kak.LoadBytes(f);
            // The archive is written into the copied folder, so it is moved next into an empty
            // folder where it is the only file.
            Kak.DumpLoadedFiles("demo.kak");
            string dir = Demo.NewFolder();
            File.Move(src + "demo.kak", dir + "demo.kak");

            Stopwatch watch = Stopwatch.StartNew();
            int drawn = 0;
            using (Process p = Player.Start("-d", dir, "--kak", dir + "demo.kak", "-f", "true"))
            {
                // Polls every half second for up to 60 s, taking a screenshot each time the Player
                // is still running; drawn keeps the highest texture count seen.
                while (!p.WaitForExit(500) && watch.Elapsed.TotalSeconds < 60)
                {
                    using (var shot = Player.Screenshot())
                        drawn = Math.Max(drawn, Player.TexturePixels(shot));
                }
                // If the loop stopped at the 60 s cap the Player is still running, and reading
                // ExitCode then throws, which also fails the test.
                Assert.Equal(0, p.ExitCode);
            }
            // The music is about 4 s long, so a run this long shows it was played from the archive
            // instead of the Player ending at once.
            Assert.True(watch.Elapsed.TotalSeconds > 4, "the archive's music did not play");
            // TexturePixels samples one pixel in 64, so 1000 hits stand for roughly 64000 orange
            // or blue screen pixels.
            Assert.True(drawn > 1000, "no frame showed the archive's texture: " + drawn);
            // Nothing was read from or written to the demo folder (the expression cache aside).
            Assert.Equal(new[] { dir + "demo.kak" }, Directory.GetFiles(dir));

            string dump = Path.Combine(Player.OutDir, "KakDump");
            // Extraction writes to OutDir/KakDump; deleting it first keeps files from an earlier
            // run out of the comparison.
            if (Directory.Exists(dump)) Directory.Delete(dump, true);
            using (Process p = Player.Start("--extract", dir + "demo.kak"))
            {
                Assert.True(p.WaitForExit(60000));
                Assert.Equal(0, p.ExitCode);
            }
            // Both path lists are sorted, since directory enumeration order is not fixed; the loop
            // then compares every file byte for byte with its source.
            Assert.Equal(files.OrderBy(f => f), Directory.GetFiles(dump, "*", SearchOption.AllDirectories).Select(f => f.Substring(dump.Length + 1)).OrderBy(f => f));
            foreach (string f in files)
                Assert.Equal(File.ReadAllBytes(src + f), File.ReadAllBytes(Path.Combine(dump, f)));
            Directory.Delete(dump, true);
        }

        [Fact]
        public void CaptureCounterSavesEveryOutputFrameFromTheGivenNumber()
        {
            // Each pass uses its own copy, first with motion blur off and then with two blur
            // frames.
            foreach (int blur in new[] { 0, 2 })
            {
                string dir = Player.CopyExample();
                string config = File.ReadAllText(dir + "configuration.xml");
                // The setting is inserted just before the Launcher element, so it shares that
                // element's parent; a configuration without that tag would be left unchanged.
                File.WriteAllText(dir + "configuration.xml", config.Replace("<Launcher>", "<MotionBlurFrames>" + blur + "</MotionBlurFrames><Launcher>"));
                using (Process p = Player.Start("-d", dir, "--captureCounter", "100"))
                {
                    Assert.True(p.WaitForExit(60000));
                    Assert.Equal(0, p.ExitCode);
                }
                // "capture_" is 8 characters, so Substring(8, 5) takes the five-digit counter,
                // e.g. capture_00105.png gives 105.
                int[] numbers = Directory.GetFiles(dir + "capture", "capture_*.png").Select(f => int.Parse(Path.GetFileName(f).Substring(8, 5))).OrderBy(n => n).ToArray();
                // One file an output frame from frame 100 (3.33 s) until the 4.1 s of music end at 30 frames a second.
                Assert.Equal(Enumerable.Range(100, numbers.Length), numbers);
                // At 30 frames a second the 4.1 s end falls at frame 123; the range allows the
                // last capture to land a few frames either side of it.
                Assert.InRange(numbers.Last(), 115, 124);
                // Frame 105 is the sixth capture, well inside the run at both blur settings.
                using (var frame = new Bitmap(dir + "capture/capture_00105.png"))
                    Assert.True(Player.TexturePixels(frame) > 1000, "blur " + blur + ": the capture does not show the frame");
            }
        }

        [Fact]
        public void AnUnknownOptionEndsWithTheError()
        {
            var output = new StringBuilder();
            using (Process p = Player.Start(output, "--bogus"))
            {
                // The timed wait fails the test if the Player hangs; the untimed wait after it
                // also waits for the asynchronous output readers to finish, so output holds the
                // error line before it is checked.
                Assert.True(p.WaitForExit(60000));
                p.WaitForExit();
                Assert.NotEqual(0, p.ExitCode);
            }
            Assert.Contains("Talnetec.Core.Error: unknown command line option :--bogus", output.ToString());
        }

        [Fact]
        public void ArrowKeysSeekTheMusicAndEscapeEndsTheRun()
        {
            string dir = Player.CopyExample();
            // 24 s of music: the example's MP3 six times over (a run of MP3 frames).
            byte[] mp3 = File.ReadAllBytes(dir + "demo.mp3");
            // Six copies make 24 s, so a 10 s jump forward from about half a second still lands
            // inside the music.
            File.WriteAllBytes(dir + "demo.mp3", Enumerable.Repeat(mp3, 6).SelectMany(b => b).ToArray());
            using (Process p = Player.Start("-d", dir))
            {
                string window = Player.Window(p);
                // The title shows Music.Pos in seconds.
                Func<double> seconds = () =>
                {
                    // Gives -1 until the title starts with "Seconds: "; the invariant culture
                    // makes "." the decimal point whatever the test machine's locale.
                    Match m = Regex.Match(Player.Xdotool("getwindowname " + window), @"^Seconds: (\S+)");
                    return m.Success ? double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) : -1;
                };
                Stopwatch watch = Stopwatch.StartNew();
                // Waits until the music has played half a second, so the position is advancing
                // before any key is pressed.
                while (seconds() < 0.5 && watch.Elapsed.TotalSeconds < 60)
                    Thread.Sleep(100);
                // Down and Up seek 10 s, Right and Left 1 s; from about 0.5 s this order gives
                // roughly 10.5, 0.8, 1.8 and 0.8 s, never going below zero.
                foreach (var key in new[] { Tuple.Create("Down", 10), Tuple.Create("Up", -10), Tuple.Create("Right", 1), Tuple.Create("Left", -1) })
                {
                    double before = seconds();
                    watch.Restart();
                    Player.Key(p, key.Item1);
                    Thread.Sleep(300);
                    // The time played during the key press and the sleep is subtracted, leaving
                    // only the jump: 0.6 s before and 10.9 s after 0.3 s gives 10.0.
                    double moved = seconds() - before - watch.Elapsed.TotalSeconds;
                    Assert.True(Math.Abs(moved - key.Item2) < 0.4, key.Item1 + " moved the music " + moved + " s");
                }
                // Escape must end the run within 5 s with exit code 0, as a normal end of the
                // music does.
                Player.Key(p, "Escape");
                Assert.True(p.WaitForExit(5000), "Escape did not end the run");
                Assert.Equal(0, p.ExitCode);
            }
        }
    }
}
