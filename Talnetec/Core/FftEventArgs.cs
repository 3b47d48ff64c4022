/*
 * Event data wrapping one array of complex FFT results. `Music` reads it as bin magnitudes.
 */
using System;
using NAudio.Dsp;

namespace Talnetec.Core
{
    public class FftEventArgs : EventArgs
    {
        Complex[] result;

        [System.Diagnostics.DebuggerStepThrough]
        public FftEventArgs(Complex[] result)
        {
            this.Result = result;
        }

        public Complex[] Result
        {
            get { return result; }
            private set { result = value; }
        }
    }
}
