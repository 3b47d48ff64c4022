/*
 * Decodes an Ogg Vorbis file through csvorbis into interleaved 16-bit samples for a music player.
 * Read pulls one sample at a time through getShort, which refills a 1024-byte block from the
 * decoder whenever the previous block is used up. Each sample is also kept in the waveDataBuffer
 * ring, and each left/right pair is averaged into Buffer as a float for visualisation. The
 * compensator stopwatch restarts on every refill so that Position can add the time elapsed since
 * that block. Load must run before Read, because reading and seeking both lock on the decoder
 * object.
 */
using System.Diagnostics;
using csvorbis;
using Talnetec.Core;
using System;

namespace Talnetec.Audio.Input.Ogg
{
    public class OggStream :
        IMusicInput
    {
        #region Fields
        /// <summary>
        /// Measures time since the last decoded block; Position adds this to the decoder's time,
        /// and pausing stops it.
        /// </summary>
        Stopwatch compensator = new Stopwatch();
        public const int waveDataLength = 4096;
        /// <summary>
        /// Ring of the last 4096 raw samples, written in order of decoding; 4096 interleaved
        /// samples give 2048 pairs, matching Buffer's length.
        /// </summary>
        public short[] waveDataBuffer = new short[waveDataLength];
        private float pausedTime;
        private bool paused;
        private bool? mono = null;
        private float[] buffer;
        private float? frequency = null;
        private int bufferPos;
        private int bytesLeft = 0;
        private byte[] readBuffer;
        private int readBufferPos = 0;
        private int waveDataPos = 0;
        private bool endOfStream = false;
        private VorbisFile file;
        private int channel = 0;
        /// <summary>
        /// Holds the first sample of the current pair until the second sample arrives.
        /// </summary>
        private float left = 0;
        #endregion

        #region Ctor
        public OggStream()
        {
            buffer = new float[2048];
            readBuffer = new byte[1024];
            compensator.Start();
        }
        #endregion

        #region Load
        public float Load(string filename)
        {
            // Returns the total length in seconds.
            file = new VorbisFile(Kak.Open(filename));
            System.Console.WriteLine("music length :"+file.time_total(0));
            return file.time_total(0);
        }
        #endregion

        #region Read
        public void Read(short[] buffer)
        {
            // While paused the caller gets silence and the decoder does not move, so the stream
            // position holds still.
            if (paused)
            {
                for (int i = 0; i < buffer.Length; i++)
                    buffer[i] = 0;
                return;
            }
            // An even length keeps the channel toggle in step from call to call, so index 0 of
            // every call is a left sample.
            Debug.Assert((buffer.Length & 1) == 0, "buffer size must be even");
            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = getShort();
                channel ^= 1;
            }
        }

        public bool EndOfStream
        {
            get { return endOfStream; }
        }
        #endregion

        short getShort()
        {
            if (endOfStream)
                return 0;
            // Each sample uses two bytes; the first call starts at 0, goes to -2, and so triggers
            // the first refill.
            bytesLeft -= 2;
            Debug.Assert(bytesLeft != 1);
            if (bytesLeft <= 0)
            {
                lock (file)
                {
                    // Asks for little-endian, 16-bit, signed output; the result is the byte count
                    // decoded, and 0 means the stream has ended.
                    bytesLeft = file.read(readBuffer, readBuffer.Length, 0, 2, 1, null);
                    compensator.Reset();
                    compensator.Start();
                }
                if (bytesLeft == 0)
                {
                    endOfStream = true;
                    return 0;
                }
                readBufferPos = 0;
            }
            int low = readBuffer[readBufferPos];
            int high = readBuffer[readBufferPos + 1];
            readBufferPos += 2;
            // Little-endian join, for example low 0x34 and high 0x12 give 0x1234.
            var value = (short)((high << 8) | low);
            waveDataBuffer[waveDataPos] = value;
            if (channel == 0)
            {
                left = waveDataBuffer[waveDataPos];
            }
            else
            {
                // Pairs sit at even/odd ring slots, so slot 4095 maps to Buffer index 2047.
                bufferPos = waveDataPos / 2;
                // Mono average scaled to about -1..1, for example 32767 and 32767 give 1.0.
                Buffer[BufferPos] = (float)((left + waveDataBuffer[waveDataPos]) / 2.0 / 32767.0);
            }
            waveDataPos = Math.Abs((waveDataPos + 1) % (waveDataLength));
            return value;
        }

        #region Position
        /// <summary>
        /// Gets or sets the position, in seconds
        /// </summary>
        public float Position
        {
            get
            {
                if (file == null)
                    return 0.0f;
                lock (file)
                {
                    var result = file.time_tell();
                    // In capture mode the raw decoder time is used without adding the stopwatch
                    // time.
                    if (!Configuration.get().capture)
                        result += (float)compensator.ElapsedTicks / (float)Stopwatch.Frequency;
                    return result;
                }
            }
            set
            {
                if (file == null)
                    return;
                Debug.Assert(file.seekable(), "ogg file is not seekable");
                lock (file)
                {
                    if (endOfStream)
                        return;
                    var total = value;
                    // Values of zero or below are clamped to a small positive time.
                    if (total <= 0)
                        total = .001f;
                    // Seeking past the total length ends the stream instead of seeking; once
                    // ended, later seeks are ignored.
                    if (total > file.time_total(-1))
                    {
                        endOfStream = true;
                    }
                    else
                    {
                        compensator.Reset();
                        file.time_seek(total);
                    }
                }
            }
        }
        #endregion

        #region Mono
        /// <summary>
        /// Indicates if the loaded stream is mono
        /// </summary>
        public bool Mono
        {
            get
            {
                Debug.Assert(mono != null, "please load music first");
                return (bool)mono;
            }
            set
            {
                mono = value;
            }
        }
        #endregion

        #region Paused
        /// <summary>
        /// Gets or sets a value indicating whether playback is paused
        /// </summary>
        public bool Paused
        {
            get { return paused; }
            set
            {
                if (file == null)
                    return;
                if (value)
                {
                    // Freezing the stopwatch keeps the interpolated Position from running on
                    // during the pause.
                    compensator.Stop();
                    pausedTime = file.time_tell();
                }
                else
                    compensator.Start();
                paused = value;
            }
        }
        #endregion

        #region Frequency
        /// <summary>
        /// Gets or sets the frequency of the loaded wave.
        /// </summary>
        /// <value>The frequency.</value>
        public float Frequency
        {
            get
            {
                Debug.Assert(frequency != null, "please load music first");
                return (float)frequency;
            }
            set
            {
                frequency = value;
            }
        }
        #endregion

        #region Buffer
        public float[] Buffer
        {
            get { return buffer; }
        }
        #endregion

        #region BufferPos
        /// <summary>
        /// Gets the last sample written in the buffer
        /// </summary>
        public int BufferPos
        {
            get { return bufferPos; }
        }
        #endregion

        #region Seek
        public void Seek(float seconds)
        {
            // Relative seek; it goes through the Position setter, so the clamping and
            // end-of-stream rules apply.
            Position += seconds;
        }
        #endregion

    }
}
