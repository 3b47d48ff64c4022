/*
 * Base class for the generated expression classes. The caller sets `T`, `X`, `Y` and `Z` and then
 * calls `Calculate`, whose body can use the short helpers defined here. Those helpers read shared
 * state: FFT bars, splines, global vectors and MIDI values. Each helper has float and double
 * overloads so expressions compile whatever their literal types.
 */
using System;

namespace Talnetec.Core
{
    public abstract class BaseGeneratedParser : IGeneratedParser
    {
        #region default
        private static Random rnd = new Random(); // win this on a dev here. rand() would return the same thing all the time.

        public abstract float Calculate();

        protected double pi = Math.PI;

        protected float t = 0;
        protected float x = 0;
        protected float y = 0;
        protected float z = 0;

        protected BaseGeneratedParser()
        {
        }

        public float T { get {  return t;  } set { t = value; } }
        public float X { get { return x; } set { x = value; } }
        public float Y { get { return y; } set { y = value; } }
        public float Z { get { return z; } set { z = value; } }
        #endregion
        #region float support
        protected float rand() { return (float)rnd.NextDouble(); }
        protected float rand(float v) { return (float)rnd.NextDouble() * v; }
        protected float sqr(float v) { return v * v; }
        protected float rand(float min, float max) { return ((float)rnd.NextDouble() * (max - min)) + min; }
        protected float sin(float v) { return (float)Math.Sin(v); }
        protected float s(float v) { return (float)Math.Sin(v); }
        protected float cos(float v) { return (float)Math.Cos(v); }
        protected float c(float v) { return (float)Math.Cos(v); }
        protected float i(float v) { return 0; }

        #endregion
        #region double support
        protected float rand(double v) { return (float)(rnd.NextDouble() * v); }
        protected float sqr(double v) { return (float)(v * v); }
        protected float rand(double min, double max) { return (float)((rnd.NextDouble() * (max - min)) + min); }
        protected float sin(double v) { return (float)Math.Sin(v); }
        protected float s(double v) { return (float)Math.Sin(v); }
        protected float cos(double v) { return (float)Math.Cos(v); }
        protected float c(double v) { return (float)Math.Cos(v); }
        protected float f(double v) { return f((int)v); }
        protected float f(double v, double decay) { return f((int)v, (int)decay); }
        protected float max(double v, double w) { return (float)Math.Max(v, w); }
        protected float min(double v, double w) { return (float)Math.Min(v, w); }
        #endregion
        #region FFT
        /// <summary>
        /// Age column 31 is the slowest-decaying history, so by default a bar holds its peaks
        /// longest.
        /// </summary>
        protected float f(int v) { return f(v, 31); }
        protected float f(int v, int decay) { return Parser.FftBar[v, decay]; }
        protected float f(float v) { return f((int)v); }
        /// <summary>
        /// Float arguments are truncated toward zero, so 3.9 reads bar 3.
        /// </summary>
        protected float f(float v, float decay) { return f((int)v, (int)decay); }
        protected float max(float v, float w) { return Math.Max(v, w); }
        protected float min(float v, float w) { return Math.Min(v, w); }
        #endregion
        #region curve support
        protected float spline(string key)
        {
            // Uses the current `t` as the curve position.
            return Parser.Splines[key].getValue(t);
        }

        protected float spline(string key, double x_)
        {
            // Wraps any input into 0 to 1. Example: −1.25 % 1 is −0.25, and its absolute value
            // gives 0.25.
            return Parser.Splines[key].getValue((float)Math.Abs(x_ % 1.0));
        }
        #endregion
        #region uniforms
        protected OpenTK.Vector3 g(string key)
        {
            return Parser.GlobalVectors[key];
        }
        #endregion

        protected float cc(int channel, int program)
        {
            int r = 0;
            // The channel is clamped to 0–15. A key that has never been seen leaves `r` at 0, and
            // 127 maps to 1.0.
            Parser.MidiData[Math.Min(15, Math.Max(0, channel))].TryGetValue(program, out r);
            return r / 127f;
        }

        protected float note(int channel, int noteNr)
        {
            int r = 0;
            Parser.MidiData[Math.Min(15, Math.Max(0, channel))].TryGetValue(noteNr, out r);
            return r / 127f;
        }
    }
}
