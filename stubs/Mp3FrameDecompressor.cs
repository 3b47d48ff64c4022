/*
 * Stand-in for the Windows ACM MP3 codec (msacm32.dll) that NAudio's Mp3FileReader uses by
 * default and that does not exist off Windows. It hands each frame on to NLayer's managed MPEG
 * decoder and gives 32-bit float samples at the stream's rate and channel count.
 */
using System;
using NAudio.Wave;
using NLayer;

namespace Talnetec.Core
{
    public class Mp3FrameDecompressor : IMp3FrameDecompressor
    {
        private readonly MpegFrameDecoder decoder = new MpegFrameDecoder();
        private readonly Frame frame = new Frame();

        public Mp3FrameDecompressor(WaveFormat mp3Format)
        {
            OutputFormat = WaveFormat.CreateIeeeFloatWaveFormat(mp3Format.SampleRate, mp3Format.Channels);
        }

        public WaveFormat OutputFormat { get; private set; }

        public int DecompressFrame(Mp3Frame mp3Frame, byte[] dest, int destOffset)
        {
            frame.Data = mp3Frame;
            frame.Reset();
            return decoder.DecodeFrame(frame, dest, destOffset);
        }

        public void Reset()
        {
            decoder.Reset();
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// One NAudio frame as NLayer reads it: the header fields, and the bits after the header
        /// (and its CRC) read most significant first.
        /// </summary>
        private class Frame : IMpegFrame
        {
            public Mp3Frame Data;
            private int bitPos;

            public int SampleRate { get { return Data.SampleRate; } }
            public int SampleRateIndex { get { return (Data.RawData[2] >> 2) & 3; } }
            public int FrameLength { get { return Data.FrameLength; } }
            public int BitRate { get { return Data.BitRate; } }
            public int BitRateIndex { get { return Data.BitRateIndex; } }
            public int ChannelModeExtension { get { return Data.ChannelExtension; } }
            public int SampleCount { get { return Data.SampleCount; } }
            public bool HasCrc { get { return Data.CrcPresent; } }
            public bool IsCopyrighted { get { return Data.Copyright; } }
            public bool IsCorrupted { get { return false; } }
            public MpegChannelMode ChannelMode { get { return (MpegChannelMode)Data.ChannelMode; } }
            public NLayer.MpegLayer Layer
            {
                // NAudio counts Layer3 = 1 .. Layer1 = 3, NLayer LayerI = 1 .. LayerIII = 3.
                get { return Data.MpegLayer == NAudio.Wave.MpegLayer.Reserved ? NLayer.MpegLayer.Unknown : (NLayer.MpegLayer)(4 - (int)Data.MpegLayer); }
            }

            public NLayer.MpegVersion Version
            {
                get
                {
                    switch (Data.MpegVersion)
                    {
                        case NAudio.Wave.MpegVersion.Version1: return NLayer.MpegVersion.Version1;
                        case NAudio.Wave.MpegVersion.Version2: return NLayer.MpegVersion.Version2;
                        case NAudio.Wave.MpegVersion.Version25: return NLayer.MpegVersion.Version25;
                        default: return NLayer.MpegVersion.Unknown;
                    }
                }
            }

            public void Reset()
            {
                bitPos = (HasCrc ? 6 : 4) * 8;
            }

            public int ReadBits(int bitCount)
            {
                byte[] raw = Data.RawData;
                int value = 0;
                for (int i = 0; i < bitCount; i++, bitPos++)
                {
                    int b = bitPos >> 3;
                    int bit = b < raw.Length ? (raw[b] >> (7 - (bitPos & 7))) & 1 : 0;
                    value = (value << 1) | bit;
                }
                return value;
            }
        }
    }
}
