/*
 * Hands out samples one at a time from a fixed float buffer, counting them in Position and
 * reporting the elapsed time to a form on each step. When the read index passes the end, it wraps
 * to zero and the whole buffer is refilled.
 */
using System;

namespace Talnetec.Audio.Input.Synth {
  class SuperSynth {

    public bool Mono = false;
    public int Channels = 2;

    public float Frequency = 44100.0f;
    public float[] Buffer;
    public int BufferPos = 0;

    public long Position = 0;
    public float PositionInSeconds {
      get {
        // Position counts interleaved samples across all channels. With 2 channels at 44100, 88201
        // gives 88201/2 = 44100 in long division, which is 1.0 seconds.
        return Position / Channels / Frequency;
      }
      set {
        Position = (long)(Frequency * Channels * value);
      }
    }

    public SuperSynth() {
      // The buffer starts as zeros, so the first 4096 samples are silence until the first refill.
      Buffer = new float[PcmStream.waveDataLength];
      prevSamples = new float[Channels];
    }

    public float Load(String filename) {
      form = new SynthForm(this);
      form.Show();
      return 100f;
    }

    private float[] prevSamples;
    private SynthForm form;

    public float getNextSample() {
      Position++;
      form.SetTimeSafe(PositionInSeconds);
      float res = Buffer[BufferPos++];
      if (BufferPos >= Buffer.Length) {
        BufferPos = 0;
        refillBuffer();
      }
      return res;
    }

    private void refillBuffer() {
      for (int j = 0; j < Buffer.Length / Channels; j++)
        for (int i = 0; i < Channels; i++)
          Buffer[j * Channels + i] = -0.5f;
    }

  }
}
