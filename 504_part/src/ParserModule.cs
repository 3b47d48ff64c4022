/*
 * Holds a time value t, three coordinates and two hashtables, and offers helpers for expressions:
 * uniform random numbers, sine, cosine and table lookups. Calculate returns a value derived from t
 * alone. The constructor creates the random generator and zeroes t, x, y and z, but leaves both
 * hashtables null, so EventChannels and FftBar must be assigned before i or f is called.
 * ParserModule's Main only prints a loading message.
 */
using System;
using System.Collections;

using Boo.Lang;
using Boo.Lang.Runtime;


	[System.Serializable]
	public class MyClass : Talnetec.Core.IParser
	{
		protected System.Random rnd;
		
		protected float t;
		
		public virtual float T
		{
			get
			{
				return t;
			}
			set
			{
				t = value;
			}
		}
		
		protected float x;
		
		public virtual float X
		{
			get
			{
				return x;
			}
			set
			{
				x = value;
			}
		}
		
		protected float y;
		
		public virtual float Y
		{
			get
			{
				return y;
			}
			set
			{
				y = value;
			}
		}
		
		protected float z;
		
		public virtual float Z
		{
			get
			{
				return z;
			}
			set
			{
				z = value;
			}
		}
		
		protected System.Collections.Hashtable eventChannels;
		
		public virtual System.Collections.Hashtable EventChannels
		{
			get
			{
				return eventChannels;
			}
			set
			{
				eventChannels = value;
			}
		}
		
		protected System.Collections.Hashtable fftBar;
		
		public virtual System.Collections.Hashtable FftBar
		{
			get
			{
				return fftBar;
			}
			set
			{
				fftBar = value;
			}
		}
		
		public double rand()
		{
			return rnd.NextDouble();
		}
		
		[Boo.Lang.DuckTyped()]
		public object rand(object v)
		{
			// The multiply is resolved at runtime by operand type, so v can be any type that
			// defines multiplication with a double; the result lies in [0, v) for positive v.
			return (object) RuntimeServices.InvokeBinaryOperator("op_Multiply", (object) rnd.NextDouble(), v);
		}
		
		[Boo.Lang.DuckTyped()]
		public object rand(object min, object max)
		{
			// Computes r * (max - min) + min with r in [0, 1); for example, r = 0.5, min = 2 and
			// max = 6 give 4.
			return (object) RuntimeServices.InvokeBinaryOperator("op_Addition", (object) RuntimeServices.InvokeBinaryOperator("op_Multiply", (object) rnd.NextDouble(), (object) RuntimeServices.InvokeBinaryOperator("op_Subtraction", max, min)), min);
		}
		
		public double s(object v)
		{
			return System.Math.Sin(RuntimeServices.UnboxDouble(v));
		}
		
		public double c(object v)
		{
			return System.Math.Cos(RuntimeServices.UnboxDouble(v));
		}
		
		public object i(object v)
		{
			// A Hashtable indexer returns null for a missing key rather than throwing.
			return (object) eventChannels[v];
		}
		
		public object f(object v)
		{
			return (object) fftBar[v];
		}
		
		public virtual float Calculate()
		{
			
							// Example: t = 0.5 gives 0.5 * -1 * 370 = -185; x, y and z play no
							// part.
							return t * -1 * 370;
						
		}
		
		public MyClass()
		{
			MyClass self_ = this;
			self_.Constructor();
		}
		internal void Constructor()
		{
			rnd = new System.Random();
			t = 0;
			x = 0;
			y = 0;
			z = 0;
		}
	}
	
	[System.Runtime.CompilerServices.CompilerGlobalScope()]
	public sealed class ParserModule
	{
		private static void Main(string[] argv)
		{
			
			System.Console.WriteLine("loading boo stuff");
			
		}
		
		private ParserModule()
		{
		}
	}
