/*
 * Holds a time value t, three coordinates and two hashtables (event channels and FFT bars), with
 * short helpers for random numbers, sine, cosine and table lookups; the generic arithmetic is
 * dispatched at runtime through Boo's RuntimeServices. Calculate multiplies t by the FFT entry
 * stored under key 23. The constructor creates the random source and zeroes the floats but leaves
 * both tables null, so they must be assigned before i, f or Calculate are used. A separate module
 * class's entry point only prints a message.
 */
using System;

[System.Serializable]
public class MyClass : System.Object, Talnetec.Core.IParser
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
	
	[Boo.Lang.DuckTypedAttribute()]
	public System.Object rand(System.Object v)
	{
		// Scales a [0,1) sample by v via runtime operator lookup, so v=10 yields a value in
		// [0,10).
		return Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Multiply", rnd.NextDouble(), v);
	}
	
	[Boo.Lang.DuckTypedAttribute()]
	public System.Object rand(System.Object min, System.Object max)
	{
		// Computes min + r*(max-min); with min 2, max 6 and r 0.5 this gives 4.
		return Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Multiply", rnd.NextDouble(), Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", max, min)), min);
	}
	
	public double s(System.Object v)
	{
		return System.Math.Sin(Boo.Lang.Runtime.RuntimeServices.UnboxDouble(v));
	}
	
	public double c(System.Object v)
	{
		return System.Math.Cos(Boo.Lang.Runtime.RuntimeServices.UnboxDouble(v));
	}
	
	public System.Object i(System.Object v)
	{
		// The Hashtable indexer returns null for a missing key rather than throwing.
		return eventChannels[v];
	}
	
	public System.Object f(System.Object v)
	{
		return fftBar[v];
	}
	
	public virtual float Calculate()
	{
		// Key 23 is a boxed int, so an entry stored under a long or double 23 does not match.
		return Boo.Lang.Runtime.RuntimeServices.UnboxSingle(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Multiply", t, this.f(23)));
	}
	
	public MyClass()
	{
		constructor();
	}
	
	internal void constructor()
	{
		rnd = new System.Random();
		t = 0;
		x = 0;
		y = 0;
		z = 0;
	}
}

[System.Runtime.CompilerServices.CompilerGlobalScopeAttribute()]
public sealed class ParserModule
{
	private static void Main(System.String[] argv)
	{
		System.Console.WriteLine("loading boo stuff");
	}
	
	private ParserModule()
	{
	}
}
