/*
 * Collects samples into a Hann-windowed buffer and, once the buffer is full and PerformFFT is set,
 * runs a forward FFT over it and hands the complex results to FftCalculated.
 */
using System;
using NAudio.Dsp;

namespace Talnetec.Core
{
    public class SampleAggregator
    {
        public event EventHandler<FftEventArgs> FftCalculated;
        public bool PerformFFT { get; set; }
        public int NotificationCount { get; set; }

        private readonly Complex[] fftBuffer;
        private readonly int m;
        private int fftPos;

        /// <summary>
        /// fftLength must be a power of two.
        /// </summary>
        public SampleAggregator(int fftLength)
        {
            m = (int)Math.Log(fftLength, 2.0);
            fftBuffer = new Complex[fftLength];
        }

        public void Add(float value)
        {
            if (!PerformFFT || FftCalculated == null)
            {
                return;
            }
            fftBuffer[fftPos].X = (float)(value * FastFourierTransform.HannWindow(fftPos, fftBuffer.Length));
            fftBuffer[fftPos].Y = 0;
            fftPos++;
            if (fftPos >= fftBuffer.Length)
            {
                fftPos = 0;
                FastFourierTransform.FFT(true, m, fftBuffer);
                FftCalculated(this, new FftEventArgs(fftBuffer));
            }
        }
    }
}
