/*
 * Wraps a SuperSynth as a music input. Mono, frequency, buffer and position are passed straight
 * through to it, and its float samples become 16-bit output. Load must run before Read, because
 * the synth creates the form it reports time to only in Load. Seeking and sample reads both lock
 * on the synth, so a seek cannot land partway through a fill.
 */
using System;

using Talnetec.Core;


namespace Talnetec.Audio.Input.Synth {
  public class PcmStream : IMusicInput {

    private const int channels = 2;
    public const int waveDataLength = 4096;

    private SuperSynth ss;

    public bool Mono {
      get { return ss.Mono; }
      set { ss.Mono = value; }
    }
    public float Frequency {
      get { return ss.Frequency; }
      set { ss.Frequency = value; }
    }

    public PcmStream() {
      ss = new SuperSynth();
    }

    public float[] Buffer {
      get { return ss.Buffer; }
    }

    public int BufferPos {
      get { return ss.BufferPos; }
    }

    private bool endOfStream = false;
    public bool EndOfStream {
      get { return endOfStream; }
    }

    private bool paused = false;
    public bool Paused {
      get { return paused; }
      set { paused = value; }
    }

    public float Position {
      set {
        lock (ss)
          ss.PositionInSeconds = value;
      }
      get {
        return ss.PositionInSeconds;
      }
    }

    public TimeSpan CurrentPosition {
      get {
        return TimeSpan.FromSeconds(ss.PositionInSeconds);
      }
      set {
        Position = (float)value.TotalSeconds;
      }
    }

    public float Load(String fileName) {
      return ss.Load(fileName);
    }

    public void Read(short[] outbuffer) {
      // While paused, the output is silence and the synth's position does not advance.
      if (paused) {
        for (int i = 0; i < outbuffer.Length; i++)
          outbuffer[i] = 0;
      } else {
        // Each sample is scaled by short.MaxValue and truncated, so a sample of -0.5 becomes
        // -16383.
        lock (ss)
          for (int i = 0; i < outbuffer.Length; i++)
            outbuffer[i] = (short)(short.MaxValue * ss.getNextSample());
      }
    }
  }
}
