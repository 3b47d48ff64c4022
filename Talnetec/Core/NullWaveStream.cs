/*
 * Endless silence, as 44.1 kHz stereo IEEE float, played when the demo has no music.
 */
using System;
using NAudio.Wave;

namespace Talnetec.Core
{
    /// <summary>
    /// Serves zeros without end: Read clears the requested range and always reports it full, and
    /// Length is so large that a reader never reaches it.
    /// </summary>
    public class NullWaveStream : WaveStream
    {
        private readonly WaveFormat format = WaveFormat.CreateIeeeFloatWaveFormat(44100, 2);
        private long position;

        public override WaveFormat WaveFormat { get { return format; } }

        public override long Length { get { return long.MaxValue / 2; } }

        public override long Position
        {
            get { return position; }
            // Rounds down to a whole frame, so with 8-byte frames (two 4-byte floats) setting 21
            // gives 16.
            set { position = value - value % format.BlockAlign; }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            Array.Clear(buffer, offset, count);
            position += count;
            return count;
        }
    }
}
