/*
 * Plays the soundtrack from a file, or silence if the file is absent, and keeps a song clock for
 * the show. Every left-channel sample goes into an aggregator whose FFT results are folded into
 * the decaying band table `Parser.FftBar`. `Pos` adds the time a stopwatch measured since the last
 * `SyncMusic` to the stream position captured at that call. Every seek or pause toggle must go
 * through `SyncMusic` so the two stay aligned.
 */
using System;
using System.Linq;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;
using NAudio.Midi;
using NAudio.Dsp;

namespace Talnetec.Core
{
    public class Music
    {
        System.Diagnostics.TraceSource console = Logger.get("music");

        public Music()
        {
            if (Kak.Exists("demo.mp3"))
            {
                mp3stream = new Mp3FileReader(Kak.Open("demo.mp3"), format => new Mp3FrameDecompressor(format));
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("demo.mp3 not found. Null input is used!");
                mp3stream = new NullWaveStream();
            }

            inputStream = new SampleChannel(mp3stream);
            var input = new NotifyingSampleProvider(inputStream);
            // The lambda reads the `aggregator` field when each sample arrives, so assigning that
            // field a few lines later still takes effect.
            input.Sample += (s, e) => aggregator.Add(e.Left);
            waveOutDevice = createOutput(Configuration.get().AudioOutputs);
            waveOutDevice.Init(new SampleToWaveProvider(input));

            aggregator = new SampleAggregator(1024);
            aggregator.NotificationCount = 400;
            aggregator.PerformFFT = true;

            aggregator.FftCalculated += new EventHandler<FftEventArgs>(aggregator_FftCalculated);


            midiStuff = new MidiStuff() ;

            sw = new System.Diagnostics.Stopwatch();

            SyncMusic();
        }

        /// <summary>
        /// The first of the configured outputs that opens; an unknown name is an error.
        /// </summary>
        IWavePlayer createOutput(string[] names)
        {
            foreach (string name in names)
            {
                try
                {
                    switch (name)
                    {
                        case "Directsound":
                            // DirectSoundOut fails only in Play: without a DirectSound device the next
                            // output is tried.
                            if (!DirectSoundOut.Devices.Any()) continue;
                            // The argument is the desired output latency in milliseconds.
                            return new DirectSoundOut(80);
                        case "OpenAL":
                            return new MusicOutputPlayer(new OpenAL());
                        case "Null":
                            return new MusicOutputPlayer(new Null());
                    }
                }
                catch (Exception e)
                {
                    console.TraceEvent(System.Diagnostics.TraceEventType.Warning, 0, "audio output {0} failed: {1}", name, e.Message);
                    continue;
                }
                throw new Error("unknown audio output: " + name);
            }
            throw new Error("no audio output opens: " + string.Join(", ", names));
        }

        /// <summary>
        /// Bin edges for up to 32 bars, so the first dimension of `FftBar` must not exceed 32. Each
        /// edge is doubled when used, so bar 0 reads bins 0–1 and the last bar reads bins 884–1021.
        /// </summary>
        int[] xscale512 = new int[] { 0, 1, 2, 3, 4, 5, 6, 8, 10, 12, 14, 17, 20, 24, 28, 34, 40, 48, 56, 68, 80,
            94, 108, 120, 148, 175, 201, 236, 274, 324, 374,
            442, 511 };
        float[] b = new float[1024];
        DateTime lastUpdate = DateTime.Now;
        void aggregator_FftCalculated(object sender, FftEventArgs e)
        {
            TimeSpan deltaT = DateTime.Now - lastUpdate;
            lastUpdate = DateTime.Now;
            Complex[] results = e.Result;
            for (int i = 0; i < b.Length; i++)
            {
                // Magnitude of each complex bin, scaled by 32.
                b[i] = 32 * (float)Math.Sqrt(results[i].Y * results[i].Y + results[i].X * results[i].X);
            }

            
            for (int bar = 0; bar < Parser.FftBar.GetLength(0); bar++)
            {
                float max = 0f; 
                // Keeps the loudest bin inside this bar's range.
                for (int i = xscale512[bar]*2; i < xscale512[bar + 1]*2; i++)
                {
                    max = Math.Max(max, b[i]);
                }

                for(int age = 0; age < Parser.FftBar.GetLength(1); age++)
                {
                    // Higher age columns keep more of their old value. With 32 columns, age 0
                    // keeps nothing and just follows the current peak, while age 31 keeps 31/32
                    // per update. A new peak always overrides the decayed value.
                    double decay = age / (float)Parser.FftBar.GetLength(1);

                    Parser.FftBar[bar, age] = Math.Max((float)(Parser.FftBar[bar, age] * decay), max);
                }

                
            }
        }

        public int Volume { 
            // 128 maps to full volume, so setting 64 gives 0.5.
            get { return (int)(inputStream.Volume * 128); }
            set { inputStream.Volume = value / 128f; }
        }

        public TimeSpan Pos
        {            
            get {

                // Example: the clock was synced at stream time 10 s with the stopwatch at 3 s.
                // When the stopwatch reads 5.5 s, this yields 2.5 s, and `Pos` is 12.5 s. The
                // stopwatch only runs after `Pause` is set to false.
                double extraSeconds = sw.ElapsedTicks / (double)System.Diagnostics.Stopwatch.Frequency - oldSeconds;

                return compensator.Add(TimeSpan.FromSeconds(extraSeconds));
            }
            set {
                mp3stream.CurrentTime = value;
                // Re-bases the clock on the new stream position, or `Pos` would keep counting from
                // the old one.
                SyncMusic();
            }
        }

        public void SyncMusic()
        {
            oldSeconds = sw.ElapsedTicks / (double)System.Diagnostics.Stopwatch.Frequency;
            compensator = new TimeSpan(mp3stream.CurrentTime.Ticks);
            Console.WriteLine("sync");
        }

        public void Stop()
        {
            // Playback stops before the stream closes. After this call the fields are null, so
            // `Pause`, `FinishedPlaying`, `Length` and `Pos` can no longer be used.
            if (waveOutDevice != null)
            {
                waveOutDevice.Stop();
            }
            if (mp3stream != null)
            {
                mp3stream.Close();
                mp3stream = null;
            }
            if (waveOutDevice != null)
            {
                waveOutDevice.Dispose();
                waveOutDevice = null;
            }
        }

        public bool Pause
        {
            get { return waveOutDevice.PlaybackState==PlaybackState.Paused; }
            set { 
                if(value)
                {
                    waveOutDevice.Pause();
                    sw.Stop();
                }
                else
                {
                    waveOutDevice.Play();
                    sw.Start();
                }
                // Re-bases the clock, because the stream position may have moved relative to the
                // stopwatch.
                SyncMusic();
            }
        }
        public MidiStuff MidiStuff
        {
            get{
                return midiStuff;
            }
        }

        public bool FinishedPlaying { get { return waveOutDevice.PlaybackState == PlaybackState.Stopped; } }

        public TimeSpan Length { get { return mp3stream.TotalTime; } }

        IWavePlayer waveOutDevice;
        WaveStream mp3stream;
        SampleChannel inputStream;
        SampleAggregator aggregator;
        MidiStuff midiStuff;
        System.Diagnostics.Stopwatch sw;
        double oldSeconds;
        TimeSpan compensator;
    }
}
