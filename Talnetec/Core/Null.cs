/*
 * Pulls audio without producing sound. A background thread repeatedly asks the PullAudio callback
 * to fill a 2048-sample buffer, sleeping between pulls. The Pause setter starts, halts and resumes
 * that thread through a monitor on the thread object.
 */
using System;
using System.Threading;

namespace Talnetec.Core
{
	public class Null : IMusicOutput, IDisposable
	{

		private Thread	thread;
		private bool	halted;
		private bool	running;
		private PullAudio	pullAudio;
		private int	channels;

		public PullAudio PullAudio  { get => pullAudio; set => pullAudio = value; }
		public int Channels  { get => channels; set => channels = value; }


		private bool pause = true;

		public Null()
		{

			thread = new Thread(this.SoundPlayback);
			thread.Priority = ThreadPriority.Highest;
		}


		public int Volume
		{
			get {
				return 0;
			}
			set {
			}
		}
		
		public bool Pause {
			get {
				return pause;
			}
			
			set {
				if (value == false)
				{
					if (!running)
					{
						running = true;
						// Running is set before Start because SoundPlayback returns at once while
						// running is false.
						thread.Start();
					}
					else
					{
						lock (thread)
						{
							halted = false;
							// Pulse wakes the loop blocked in Monitor.Wait so it rechecks halted
							// and resumes pulling.
							Monitor.Pulse(thread);
						}
					}
					halted = false;
				}
				else
				{
					if (running)
					{
						halted = true;
					}
					
				}
				pause = value;

			}
		}

		void SoundPlayback ()
		{
			if (!running) return;
			
			int wait_time = 2048;
 
			short[]		recvd = new short[wait_time];

			while (running) {

				lock (thread) {
					while (halted) {//Pause
						Monitor.Wait(thread);
					}
				}
				// 2048 * 0.5 / 44100 * 1000 is about 23.2, so each pull waits 23 ms.
				Thread.Sleep(( int)(wait_time*0.5/44100.0*1000.0));
				
				
				
				
				this.PullAudio(recvd);
			}
		}
		
		public void SetVolume(int vol)
		{
		}
		public void Dispose()
		{
			// Clearing running ends the playback loop after its current pass.
			running = false;
			halted = false;
			if (thread.IsAlive)
			{
				thread.Abort();
				thread.Join();
			}


		}
	}
}
