/*
 * Produces a sine tone at `Frequency` and `Amplitude` into float buffers, by default 1000 Hz at a
 * quarter of full scale.
 */
using System;
using NAudio.Wave;

namespace Talnetec.Core
{
    public class SineWaveProvider32 : WaveProvider32
    {
        int sample;

        public SineWaveProvider32()
        {
            Frequency = 1000;
            Amplitude = 0.25f; // let's not hurt our ears            
        }

        public float Frequency { get => frequency; set => frequency = value; }
        public float Amplitude { get => amplitude; set => amplitude = value; }

        float frequency;
        float amplitude;

        public override int Read(float[] buffer, int offset, int sampleCount)
        {
            int sampleRate = WaveFormat.SampleRate;
            for (int n = 0; n < sampleCount; n++)
            {
                buffer[n + offset] = (float)(Amplitude * Math.Sin((2 * Math.PI * sample * Frequency) / sampleRate));
                // The sample counter wraps after one second. For a whole-number frequency one
                // second is a whole number of cycles, so the wave continues without a jump. Every
                // call fills and reports the full requested count.
                sample++;
                if (sample >= sampleRate) sample = 0;
            }
            return sampleCount;
        }
    }
}
