/*
 * Plays a music stream through input and output plugins loaded by reflection and turns the latest
 * audio buffer into 32 smoothed spectrum bars. The constructor wires the output to pull samples
 * from Input.Read, falls back to a null output when the DirectSound plugin cannot be loaded, and
 * shares the bar table and event channels with the parser. Play loads a file and takes a first
 * spectrum. UpdateSamples is then called repeatedly to move the synchronizer to Pos and refresh
 * the bars.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using Exocortex.DSP;

namespace Talnetec.Core
{
	/// <summary>
	/// Talnetec.Core.Music speelt muziek al.
	/// </summary>
	public class Music
	{
        public IMusicOutput Output;
		public IMusicInput Input;
		public bool FinishedPlaying
		{
			get
			{
				return Input.EndOfStream;
			}
		}
       
		/// <summary>
		/// Scans every type in the assembly at the given path and keeps the last one implementing
		/// T; when none does, music stays null and CreateInstance fails.
		/// </summary>
		public T GetInstanceByInterface<T>( string file)
		{			
			Assembly asm;
			try
			{
				asm = Assembly.LoadFrom(file);
			}
			catch (Exception e)
			{
				throw new Error("dll not found : " + file + "\n" + e.ToString());
			}
			
			
			Type music = null;
			
			
			foreach(Type type in asm.GetTypes())
			{
                foreach (Type iface in type.GetInterfaces())
				{
					if (iface == typeof(T))
					{
						music = type;
					}
				}
			}
			
			return (T)Activator.CreateInstance(music);
		}
		
        public float length = 0;
		private Complex[] data = null;
		private float[] b = new float[1024];

        // Aubio bark scale for FFT buckets.
		private int[] xscale512 = { 0, 1, 2, 3, 4, 5, 6, 8, 10, 12, 14, 17, 20, 24, 28, 34, 40, 48, 56, 68, 80, 94, 108, 120, 148, 175, 201, 236, 274, 324, 374, 442, 511 };
		
	    
	    
	    private Hashtable fftBars;
	    private Synchronizer synchronizer;
	    
	    
        public Music()
        {
			Input = GetInstanceByInterface<IMusicInput>("Talnetec.Audio.Input.Ogg.dll");

			try
			{
                this.Output = GetInstanceByInterface<IMusicOutput>("Talnetec.Audio.Output.Directsound.dll");
			}
			catch( Exception e )
			{
                Console.WriteLine("Couldn't load DirectSound device, sound will be disabled. " + e.StackTrace);
                this.Output = GetInstanceByInterface<IMusicOutput>("Talnetec.Audio.Output.Null.dll");
			}
			
			Output.Volume = Configuration.Volume;
			
			Output.Channels = 2;
			Output.PullAudio = new PullAudio(Input.Read);
			
			synchronizer = new Synchronizer();
			synchronizer.Load(Configuration.DataDir + @"/synchronizer.xml");
			synchronizer.Samples = Talnetec.Core.Parsers.Parser.EventChannels;
            fftBars = Talnetec.Core.Parsers.Parser.FftBar;

			// Every bar starts at 1, so the smoothing in UpdateSamples decays from there.
			for( int i=0; i<32; ++i )
			{
				this.fftBars[i] = (float)1;
			}
		}
        
        /// <summary>
        /// Copies the input ring buffer starting just after BufferPos, so the oldest sample comes
        /// first: with length 4 and BufferPos 1 the order is 2, 3, 0, 1. Only the first 1024 FFT
        /// bins become magnitudes, so the buffer needs at least that many samples. A magnitude up
        /// to 1 becomes 0, and a larger one m becomes log(m)/4.
        /// </summary>
        public void UpdateSamples()
        {
            if (this.data == null )
            {
                this.data = new Complex[Input.Buffer.Length];
            }
            synchronizer.SetTime( (float)this.Pos.TotalSeconds );
            for (int i = 0; i < data.Length; ++i)
            {
                this.data[i].Re = Input.Buffer[( Input.BufferPos + i + 1 ) % Input.Buffer.Length];
                data[i].Im = 0;
            }
            Fourier.FFT(data, data.Length, FourierDirection.Forward);
            for (int i = 0; i < this.b.Length; ++i)
            {
                b[i] = (float)Math.Sqrt((data[i].Im * data[i].Im) + (data[i].Re * data[i].Re));
                
                if (b[i] > 1 )
                    b[i] = (float)((Math.Log(b[i])) / 4);
                else
                {
                    b[i] = 0;
                }        
            }

            // Each bar takes the peak of bins xscale512[i]*2 up to xscale512[i+1]*2, exclusive
            // (bar 0 covers bins 0 and 1). It then blends 80% of the old value with 20% of the new
            // one, so a bar at 1 that meets a peak of 0 drops to 0.8.
            for (int i = 0; i < 32; ++i)
            {
                float y = 0;
                for (int minFreq = this.xscale512[i] << 1; minFreq < this.xscale512[i + 1] << 1; ++minFreq)
                    y = Math.Max(y, this.b[minFreq]);

                this.fftBars[i] = (float)this.fftBars[i] * 0.8f + y * 0.2f;
            }
        }
		
		//
		// seek in sound, + of - seconds
		//
		public void Seek(float seconds)
		{
			// Sets an absolute position in seconds and clamps a negative result to 0.
			this.Input.Position = seconds;
			if (this.Input.Position < 0)
				this.Input.Position = 0;
		}
		//
		// eigenschap van de huidige positie binnen een audiostream
		//
		
		public TimeSpan Pos
		{
			get
			{
			    // Converts seconds to 100-nanosecond ticks: 2.5 s gives 25,000,000 ticks.
			    return new TimeSpan((long)(this.Input.Position * 1e7));
			}
		}
		
		
		//
		// speel een file af.
		//
		public void Play(string fileName)
		{		    
		    this.length=Input.Load(fileName);
            Output.Pause = false;
            UpdateSamples();
		}
		
        //
		// stoppen van een stream.
		//
		public void Stop()
		{
		    this.Output.Dispose();
		}
	}
}
