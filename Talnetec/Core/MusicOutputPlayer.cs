/*
 * Lets Music play through one of the project's own outputs (IMusicOutput: OpenAL, Null). The
 * output pulls 16-bit stereo samples at 44.1 kHz from the wave provider given to Init; at the end of the
 * provider the player reports Stopped, so Music.FinishedPlaying turns true.
 */
using System;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;

namespace Talnetec.Core
{
    public class MusicOutputPlayer : IWavePlayer
    {
        private readonly IMusicOutput output;
        private IWaveProvider source;
        private byte[] bytes = new byte[0];
        private PlaybackState state = PlaybackState.Stopped;

        public event EventHandler<StoppedEventArgs> PlaybackStopped;

        public MusicOutputPlayer(IMusicOutput output)
        {
            this.output = output;
            output.PullAudio = pull;
        }

        public void Init(IWaveProvider waveProvider)
        {
            // The outputs play 44.1 kHz stereo.
            ISampleProvider samples = waveProvider.ToSampleProvider();
            if (samples.WaveFormat.Channels == 1)
            {
                samples = samples.ToStereo();
            }
            if (samples.WaveFormat.SampleRate != 44100)
            {
                samples = new WdlResamplingSampleProvider(samples, 44100);
            }
            source = new SampleToWaveProvider16(samples);
        }

        public void Play()
        {
            state = PlaybackState.Playing;
            output.Pause = false;
        }

        public void Pause()
        {
            state = PlaybackState.Paused;
            output.Pause = true;
        }

        public void Stop()
        {
            // Waits for a pull in progress, so Music may close the stream once this returns.
            lock (output) state = PlaybackState.Stopped;
            output.Pause = true;
        }

        public PlaybackState PlaybackState { get { return state; } }

        public float Volume
        {
            get { return output.Volume / 128f; }
            set { output.Volume = (int)(value * 128); }
        }

        private void pull(short[] buffer)
        {
            int count = 0;
            lock (output)
            if (state == PlaybackState.Playing)
            {
                if (bytes.Length < buffer.Length * 2)
                {
                    bytes = new byte[buffer.Length * 2];
                }
                count = source.Read(bytes, 0, buffer.Length * 2);
                Buffer.BlockCopy(bytes, 0, buffer, 0, count);
                if (count == 0)
                {
                    state = PlaybackState.Stopped;
                    if (PlaybackStopped != null)
                    {
                        PlaybackStopped(this, new StoppedEventArgs());
                    }
                }
            }
            Array.Clear(buffer, count / 2, buffer.Length - count / 2);
        }

        public void Dispose()
        {
            output.Dispose();
        }
    }
}
