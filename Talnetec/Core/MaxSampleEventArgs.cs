/*
 * Event data carrying the lowest and highest sample values, set once at construction and read-only
 * afterwards.
 */
using System;

namespace Talnetec.Core
{
    public class MaxSampleEventArgs : EventArgs
    {
        float maxSample;
        float minSample;

        [System.Diagnostics.DebuggerStepThrough]
        public MaxSampleEventArgs(float minValue, float maxValue)
        {
            this.MaxSample = maxValue; 
            this.MinSample = minValue;
        }

        public float MaxSample
        {
            get { return maxSample; }
            private set { maxSample = value; }
        }

        public float MinSample
        {
            get { return minSample; }
            private set { minSample = value; }
        }
    }
}
