/*
 * Stand-in for the Windows ACM MP3 codec (msacm32.dll) that NAudio's Mp3FileReader uses by
 * default and that does not exist off Windows. It hands each frame on to NLayer's managed MPEG
 * decoder and gives 32-bit float samples at the stream's rate and channel count. Layer III frames
 * borrow main data from the frames before them (the bit reservoir); NLayer's own reservoir never
 * refills after a seek when every frame borrows more than one frame carries, so this class keeps
 * the reservoir and hands NLayer each frame with its borrowed bytes joined on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NAudio.Wave;
using NLayer;

namespace Talnetec.Core
{
    public class Mp3FrameDecompressor : IMp3FrameDecompressor
    {
        private readonly MpegFrameDecoder decoder = new MpegFrameDecoder();
        private readonly Frame frame = new Frame();
        private readonly List<byte> reservoir = new List<byte>();

        public Mp3FrameDecompressor(WaveFormat mp3Format)
        {
            OutputFormat = WaveFormat.CreateIeeeFloatWaveFormat(mp3Format.SampleRate, mp3Format.Channels);
        }

        public WaveFormat OutputFormat { get; private set; }

        public int DecompressFrame(Mp3Frame mp3Frame, byte[] dest, int destOffset)
        {
            frame.Data = mp3Frame;
            frame.Bytes = mp3Frame.RawData;
            if (mp3Frame.MpegLayer == NAudio.Wave.MpegLayer.Layer3)
            {
                // Header, CRC, side info; main_data_begin (9 bits in MPEG-1, 8 in MPEG-2/2.5)
                // opens the side info and counts the bytes borrowed from earlier frames.
                bool v1 = mp3Frame.MpegVersion == NAudio.Wave.MpegVersion.Version1;
                bool mono = mp3Frame.ChannelMode == ChannelMode.Mono;
                int head = mp3Frame.CrcPresent ? 6 : 4, side = v1 ? (mono ? 17 : 32) : (mono ? 9 : 17);
                byte[] raw = mp3Frame.RawData;
                int begin = v1 ? (raw[head] << 1) | (raw[head + 1] >> 7) : raw[head];
                byte[] own = raw.Skip(head + side).Take(mp3Frame.FrameLength - head - side).ToArray();
                bool enough = reservoir.Count >= begin;
                // The frame as NLayer reads it: header, side info with main_data_begin 0, then the
                // borrowed bytes and the frame's own main data.
                var bytes = new List<byte>(raw.Take(4));
                bytes.AddRange(raw.Skip(head).Take(side));
                bytes[4] = 0;
                if (v1) bytes[5] &= 0x7f;
                bytes.AddRange(reservoir.Skip(reservoir.Count - begin));
                bytes.AddRange(own);
                reservoir.AddRange(own);
                reservoir.RemoveRange(0, Math.Max(0, reservoir.Count - 512));
                if (!enough)
                {
                    // Right after a seek: the borrowed bytes are not there yet.
                    return 0;
                }
                frame.Bytes = bytes.ToArray();
            }
            frame.Reset();
            return decoder.DecodeFrame(frame, dest, destOffset);
        }

        public void Reset()
        {
            decoder.Reset();
            reservoir.Clear();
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
            public byte[] Bytes;
            private int bitPos;

            public int SampleRate { get { return Data.SampleRate; } }
            public int SampleRateIndex { get { return (Data.RawData[2] >> 2) & 3; } }
            public int FrameLength { get { return Bytes == Data.RawData ? Data.FrameLength : Bytes.Length; } }
            public int BitRate { get { return Data.BitRate; } }
            public int BitRateIndex { get { return Data.BitRateIndex; } }
            public int ChannelModeExtension { get { return Data.ChannelExtension; } }
            public int SampleCount { get { return Data.SampleCount; } }
            public bool HasCrc { get { return Data.CrcPresent && Bytes == Data.RawData; } }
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
                byte[] raw = Bytes;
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
