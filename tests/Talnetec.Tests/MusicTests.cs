using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using NAudio.Midi;
using Talnetec.Core;
using Xunit;

namespace Talnetec.Tests
{
    /// <summary>Music plays the example's demo.mp3 (220 Hz, then 330 Hz, each 0.5 s, 16 kHz) silently through the Null output.</summary>
    public class MusicTests
    {
        static Music NewMusic()
        {
            Kak.DemoDir = Demo.NewFolder();
            File.Copy(Path.Combine(Player.OutDir, "data", "demo.mp3"), Kak.DemoDir + "demo.mp3");
            Configuration.get().AudioOutputs = new[] { "Null" };
            return new Music();
        }

        /// <summary>Waits up to 3 s for a condition.</summary>
        static bool Until(Func<bool> condition)
        {
            Stopwatch w = Stopwatch.StartNew();
            while (!condition() && w.Elapsed.TotalSeconds < 3) Thread.Sleep(2);
            return condition();
        }

        [Fact]
        public void FftBarsFollowTheToneAndDecay()
        {
            Array.Clear(Parser.FftBar, 0, Parser.FftBar.Length);
            Music m = NewMusic();
            try
            {
                m.Pause = false;
                // 220 Hz lies in bar 6 (FFT bins 12-15 at 16 kHz), 330 Hz in bar 8.
                Assert.True(Until(() => Parser.FftBar[6, 0] > 1), "220 Hz did not raise bar 6");
                Assert.True(Parser.FftBar[8, 0] < 0.1f && Parser.FftBar[20, 0] < 0.1f);
                float peak = 0;
                Assert.True(Until(() => { peak = Math.Max(peak, Parser.FftBar[6, 0]); return Parser.FftBar[8, 0] > 1; }), "330 Hz did not raise bar 8");
                m.Pause = true;
                // Bar 6 has fallen in age 0; age a keeps a/32 of its value per FFT.
                Assert.True(Parser.FftBar[6, 0] < 0.1f);
                Assert.InRange(Parser.FftBar[6, 16], Parser.FftBar[6, 0], peak / 2 + 0.01f);
                Assert.InRange(Parser.FftBar[6, 31], peak * 0.8f, peak * 31 / 32 + 0.01f);

                // Volume 64 of 128 halves the samples the FFT sees.
                float full = Parser.FftBar[8, 0];
                m.Volume = 64;
                m.Pause = false;
                Assert.True(Until(() => Parser.FftBar[8, 0] < full * 0.55f));
                Assert.True(Parser.FftBar[8, 0] > full * 0.45f, "bar 8 at volume 64: " + Parser.FftBar[8, 0] + " of " + full);
            }
            finally
            {
                m.Stop();
            }
        }

        [Fact]
        public void PosFollowsPlaybackPauseAndSeek()
        {
            Music m = NewMusic();
            try
            {
                // Pos counts from the moment playback starts, which lies between these two.
                Stopwatch before = Stopwatch.StartNew();
                m.Pause = false;
                Stopwatch after = Stopwatch.StartNew();
                Thread.Sleep(300);
                double low = after.Elapsed.TotalSeconds;
                double pos = m.Pos.TotalSeconds;
                Assert.InRange(pos, low - 0.03, before.Elapsed.TotalSeconds + 0.03);

                m.Pause = true;
                TimeSpan paused = m.Pos;
                Thread.Sleep(200);
                Assert.Equal(paused, m.Pos);
                before.Restart();
                m.Pause = false;
                Thread.Sleep(100);
                // as above, 0.03 s either way for the stream's position, which Pos re-bases on
                Assert.InRange((m.Pos - paused).TotalSeconds, 0.07, before.Elapsed.TotalSeconds + 0.03);

                // Seeking moves the stream and re-bases the clock on it: 0.1 s before the end,
                // playback ends soon after.
                m.Pause = true;
                m.Pos = TimeSpan.FromSeconds(4);
                Assert.InRange(m.Pos.TotalSeconds, 3.97, 4.03);
                m.Pause = false;
                Assert.False(m.FinishedPlaying);
                Assert.True(Until(() => m.FinishedPlaying));
            }
            finally
            {
                m.Stop();
            }
        }

        [Fact]
        public void MidiFileIsReplayedInStepWithMusicPos()
        {
            // 500 ticks a quarter note at the default tempo make a tick a millisecond. Channel 16 is column 15 of the table.
            var c = new MidiEventCollection(0, 500);
            c.AddEvent(new ControlChangeEvent(100, 16, MidiController.MainVolume, 10), 0);
            c.AddEvent(new ControlChangeEvent(300, 16, MidiController.MainVolume, 90), 0);
            var on = new NoteOnEvent(200, 16, 60, 100, 200);
            c.AddEvent(on, 0);
            c.AddEvent(on.OffEvent, 0);
            var late = new NoteOnEvent(300, 16, 62, 80, 180);
            c.AddEvent(late, 0);
            c.AddEvent(late.OffEvent, 0);
            c.AddEvent(new MetaEvent(MetaEventType.EndTrack, 0, 500), 0);
            string file = Demo.NewFolder() + "song.mid";
            MidiFile.Export(file, c);

            Core.Core.Music = NewMusic();
            try
            {
                MidiStuff midi = Core.Core.Music.MidiStuff;
                midi.Open(file);
                Parser.MidiData[15].Clear();
                Core.Core.Music.Pos = TimeSpan.FromMilliseconds(250);
                midi.DoTick();
                Assert.Equal(10, Parser.MidiData[15][7]);
                Assert.Equal(100, Parser.MidiData[15][60]);
                Assert.Equal("note(15, 60)", midi.LastCode);
                Core.Core.Music.Pos = TimeSpan.FromMilliseconds(450);
                midi.DoTick();
                Assert.Equal(90, Parser.MidiData[15][7]);
                Assert.Equal(0, Parser.MidiData[15][60]);
                Assert.Equal(80, Parser.MidiData[15][62]);

                // A seek back replays the file up to the seek point; the note that starts later is unset.
                midi.Seek(TimeSpan.FromMilliseconds(250));
                Assert.Equal(10, Parser.MidiData[15][7]);
                Assert.Equal(100, Parser.MidiData[15][60]);
                Assert.False(Parser.MidiData[15].ContainsKey(62));
            }
            finally
            {
                Core.Core.Music.Stop();
            }
        }
    }
}
