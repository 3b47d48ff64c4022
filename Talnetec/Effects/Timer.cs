/*
 * Timer effect that stores the seconds since it was created in the parameter table under "timer".
 */
using System;
using Talnetec.Core;
using System.Diagnostics;
using System.Collections;

namespace Talnetec.Effects
{
	public class Timer: Effect
	{
		public Timer ()
		{
			Debug.WriteLine ("init of timer called");
	
		}
		~Timer()
		{
			Debug.WriteLine ("deinit called of Timer");
		}
		private DateTime time = DateTime.Now;
		public Hashtable Draw(Hashtable parameters)
		{
			// Ticks are 100 ns each, so 15,000,000 elapsed ticks become 1.5 seconds.
			parameters ["timer"] = (DateTime.Now.Ticks - time.Ticks) * 0.0000001;
			return parameters;
		}
	}
}
