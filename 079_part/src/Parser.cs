/*
 * Holds a time value and three coordinates plus two lookup tables, and offers helpers (random
 * numbers, sine, cosine, table lookups) for evaluating a formula; Calculate reads only T. The
 * constructor seeds the random source and zeroes the four numbers but leaves both tables null, so
 * EventChannels and FftBar must be set before i or f is called.
 */
#pragma warning disable 169, 169, 1591, 108

[System.Serializable]
public class MyClass : Talnetec.Core.IParser
{
	protected System.Random rnd;
	protected float t;
	protected float x;
	protected float y;
	protected float z;
	protected System.Collections.Hashtable eventChannels;
	protected System.Collections.Hashtable fftBar;
	
	public virtual float T
	{
		get
		{
			return this.t;
		}
		set
		{
			this.t = value;
		}
	}
	
	public virtual float X
	{
		get
		{
			return this.x;
		}
		set
		{
			this.x = value;
		}
	}
	
	public virtual float Y
	{
		get
		{
			return this.y;
		}
		set
		{
			this.y = value;
		}
	}
	
	public virtual float Z
	{
		get
		{
			return this.z;
		}
		set
		{
			this.z = value;
		}
	}
	
	public virtual System.Collections.Hashtable EventChannels
	{
		get
		{
			return this.eventChannels;
		}
		set
		{
			this.eventChannels = value;
		}
	}
	
	public virtual System.Collections.Hashtable FftBar
	{
		get
		{
			return this.fftBar;
		}
		set
		{
			this.fftBar = value;
		}
	}
	
	public double rand()
	{
		return this.rnd.NextDouble();
	}
	
	[Boo.Lang.DuckTypedAttribute]
	public object rand(object v)
	{
		// Multiplies a random double in [0,1) by v through Boo's runtime operator dispatch, so v
		// may be any type that supports that multiplication.
		return Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Multiply", ((object)(this.rnd.NextDouble())), v);
	}
	
	[Boo.Lang.DuckTypedAttribute]
	public object rand(object min, object max)
	{
		// Computes min + r * (max - min); for example min 2, max 6, r 0.5 gives 4.
		return Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Multiply", ((object)(this.rnd.NextDouble())), Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", max, min)), min);
	}
	
	public double s(object v)
	{
		// v is converted to double and taken as radians.
		return System.Math.Sin(((double)(Boo.Lang.Runtime.RuntimeServices.UnboxDouble(v))));
	}
	
	public double c(object v)
	{
		return System.Math.Cos(((double)(Boo.Lang.Runtime.RuntimeServices.UnboxDouble(v))));
	}
	
	public object i(object v)
	{
		return this.eventChannels[v];
	}
	
	public object f(object v)
	{
		return this.fftBar[v];
	}
	
	public virtual float Calculate()
	{
		
		{
			// For example, T = 0.5 gives 185.
			return ((float)(this.t * 370));
		}
	}
	
	public MyClass()
	{
		MyClass self = this;
		self.Initialize();
	}
	
	internal void Initialize()
	{
		this.rnd = new System.Random();
		this.t = ((float)(0));
		this.x = ((float)(0));
		this.y = ((float)(0));
		this.z = ((float)(0));
	}
}

[System.Runtime.CompilerServices.CompilerGlobalScope()]
public sealed class ParserModule
{
	private static void Main(string[] argv)
	{
		// The entry point only prints this line.
		System.Console.WriteLine("loading boo stuff");
	}
	
	private ParserModule()
	{
	}
}
