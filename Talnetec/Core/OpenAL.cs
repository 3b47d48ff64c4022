/*
 * Streams audio through OpenAL by keeping two buffers queued on one source and refilling each from
 * the PullAudio callback once the source has played it. The constructor opens the device context,
 * creates the buffers and source, and prepares a high-priority thread. The first unpause starts
 * that thread, and later pause changes pause or resume the source. PullAudio must be set before
 * unpausing, because the thread calls it at once.
 */
using System;
using System.Threading;
using OpenTK.Audio;
using OpenTK.Audio.OpenAL;
using System.Windows.Forms;
namespace Talnetec.Core
{
	public class OpenAL : IMusicOutput, IDisposable
	{
		private Thread thread;
		private PullAudio pullAudio;
		
		public PullAudio PullAudio {
			set { pullAudio = value; }
			get { return pullAudio; }
		}
		
		/// <summary>
		/// Change the number of channels
		/// </summary>
		public int Channels {
			set { channels = value; }
			get { return channels; }
		}
		private int channels = 2;
		
		
		/// <summary>
		/// Each buffer holds 4096 shorts, which is 8192 bytes or 2048 stereo frames, about 46 ms at
		/// 44100 Hz.
		/// </summary>
		private readonly int samplesPerUpdate = 4096;

		private int source;
		private int[] buffers;
		
		private int volume = 128; 
		private bool pause = true;

		private bool running;
		
		private AudioContext context;
		
		public OpenAL()
		{
			try {
				context = new AudioContext();
			} catch (AudioException e) {
				MessageBox.Show("Fatal: Cannot do OpenAL playback.\n" +
							   "Exception caught when opening playback device.\n" + e.Message);
				// Rethrows after the message box, so construction fails and no buffers or source
				// are created.
				throw;
			}
			
			buffers = AL.GenBuffers(2);
			source = AL.GenSource();
			// Binding buffer 0 gives the source an empty queue before playback queues its own
			// buffers.
			AL.Source(source, ALSourcei.Buffer, 0);
			
			thread = new Thread(SoundPlayback);
			thread.Priority = ThreadPriority.Highest;
			
			running = false;
			Pause = true;
			Console.WriteLine("OpenAL Inited!");
		}
		
		public int Volume {
			get { return volume; }
			set { 
				volume = value;
				float orig;
				AL.GetSource(source, ALSourcef.MaxGain, out orig);
				// Gain scales MaxGain linearly: volume 64 with a MaxGain of 1 gives a gain of 0.5.
				AL.Source(source, ALSourcef.Gain, volume*orig/128.0f);
			}
		}
		
		public bool Pause {
			get { return pause; }
			set {
				Console.WriteLine("Toggling pause");
				pause = value;
				if (value) {
					AL.SourcePause(source);
				} else {
					if (!running) {
						running = true;
						// A Thread can be started only once, so the running flag limits this to
						// the first unpause.
						thread.Start();
					} else if (AL.GetSourceState(source) == ALSourceState.Paused) {
						AL.SourcePlay(source);
					}
				}
			}
		}
		
		private void SoundPlayback()
		{
			Thread.CurrentThread.Name = GetType().FullName;
			Console.WriteLine("Playing back");
			short[] samples = new short[samplesPerUpdate];
			
			// Both buffers are filled and queued before play starts, so the source has two buffers
			// of audio ahead.
			for (int i = 0; i < buffers.Length; i++) {
      			pullAudio(samples);
				AL.BufferData(buffers[i], ALFormat.Stereo16, samples, samples.Length*2, 44100);
			}
			AL.SourceQueueBuffers(source, buffers.Length, buffers);
      		AL.SourcePlay(source);

			while (running) {
				int numBuffers;
				AL.GetSource(source, ALGetSourcei.BuffersProcessed, out numBuffers);
				// Until a buffer has been processed (none is while paused) or Dispose ends playback,
				// poll again after sleeping one ms.
				for (int delay = 0; numBuffers == 0 && running; delay++) {
					Thread.Sleep(1);
					AL.GetSource(source, ALGetSourcei.BuffersProcessed, out numBuffers);
				}

				ALSourceState state = AL.GetSourceState(source);

				for (int i = 0; i < numBuffers; i++) {
					int buf = AL.SourceUnqueueBuffer(source);
					pullAudio(samples);
					AL.BufferData(buf, ALFormat.Stereo16, samples, samples.Length*2, 44100);
					AL.SourceQueueBuffer(source, buf);
				}

				state = AL.GetSourceState(source);
				// If every queued buffer finished before the refill, the source stops and must be
				// restarted.
				if (state == ALSourceState.Stopped) {
					Console.WriteLine("AL: Underrun");
					AL.SourcePlay(source);
				}
			}
			
		}
		
		public void Dispose()
		{
			// Clearing running ends both loops in the thread, and Join waits for it before the
			// source it uses is deleted.
			running = false;
			if(thread.IsAlive)
				thread.Join();
			AL.SourceStop(source);
			AL.DeleteSource(source);
			AL.DeleteBuffers(buffers);
			context.Dispose();
		}
	}
}
