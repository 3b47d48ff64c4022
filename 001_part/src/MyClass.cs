/*
 * Evaluates a numeric expression of time and coordinates t, x and y, with late-bound arithmetic so
 * values read from the two hashtables may be of any type that supports the operators. Callers set
 * T, X, Y and the tables, then call Calculate; rand, sin/s, cos/c, i and f act as short functions
 * for such expressions.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using Talnetec.Core;
using System;

[Serializable]
public class MyClass : IParser
{
	protected double pi;

	/// <summary>
	/// Created once in Initialize and shared by every rand overload.
	/// </summary>
	protected Random rnd;

	protected float t;

	protected float x;

	protected float y;

	protected float z;

	protected System.Collections.Hashtable eventChannels;

	protected System.Collections.Hashtable fftBar;


	public virtual float T
	{
		get { return t; }
		set { t = value; }
	}

	public virtual float X
	{
		get { return x; }
		set { x = value; }
	}

	public virtual float Y
	{
		get { return y; }
		set { y = value; }
	}

	public virtual float Z
	{
		get { return z; }
		set { z = value; }
	}

	public virtual System.Collections.Hashtable EventChannels
	{
		get { return eventChannels; }
		set { eventChannels = value; }
	}

	public virtual System.Collections.Hashtable FftBar
	{
		get { return fftBar; }
		set { fftBar = value; }
	}

	public double rand()
	{
		return rnd.NextDouble();
	}

	[DuckTyped]
	public object rand(object v)
	{
		return RuntimeServices.InvokeBinaryOperator("op_Multiply", rnd.NextDouble(), v);
	}

	[DuckTyped]
	public object rand(object min, object max)
	{
		// For example, min 2, max 6 and a draw of 0.25 give 0.25 * 4 + 2 = 3, so results fall in
		// [min, max).
		object range = RuntimeServices.InvokeBinaryOperator("op_Subtraction", max, min);
		object scaled = RuntimeServices.InvokeBinaryOperator("op_Multiply", rnd.NextDouble(), range);
		return RuntimeServices.InvokeBinaryOperator("op_Addition", scaled, min);
	}

	public double sin(object v)
	{
		return System.Math.Sin(RuntimeServices.UnboxDouble(v));
	}

	public double s(object v)
	{
		return System.Math.Sin(RuntimeServices.UnboxDouble(v));
	}

	public double cos(object v)
	{
		return System.Math.Cos(RuntimeServices.UnboxDouble(v));
	}

	public double c(object v)
	{
		return System.Math.Cos(RuntimeServices.UnboxDouble(v));
	}

	/// <summary>
	/// Hashtable returns null for a key it does not hold.
	/// </summary>
	public object i(object v)
	{
		return eventChannels[v];
	}

	public object f(object v)
	{
		return fftBar[v];
	}

	/// <summary>
	/// Computes f(4)*t*10 + 5*sin(4x + cos(12y + sin(3x+t))) + cos(t+x). With t, x, y all 0 this is
	/// 5*sin(1) + 1 ≈ 5.21. FftBar must be set first.
	/// </summary>
	public virtual float Calculate()
	{
		object bar = RuntimeServices.InvokeBinaryOperator("op_Multiply", f(4), t);
		object barTerm = RuntimeServices.InvokeBinaryOperator("op_Multiply", bar, 10);
		double wave = s(x * 4 + c(y * 12 + s(x * 3 + t))) * 5;
		object sum = RuntimeServices.InvokeBinaryOperator("op_Addition", barTerm, wave);
		return RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", sum, c(t + x)));
	}

	public MyClass()
	{
		Initialize();
	}

	/// <summary>
	/// Resets the coordinates to zero but leaves both tables null.
	/// </summary>
	internal void Initialize()
	{
		pi = System.Math.PI;
		rnd = new Random();
		t = 0;
		x = 0;
		y = 0;
		z = 0;
	}
}

[System.Runtime.CompilerServices.CompilerGlobalScope]
public sealed class ParserModule
{
	/// <summary>
	/// Only prints a message.
	/// </summary>
	private static void Main(string[] argv)
	{
		Console.WriteLine("loading boo stuff");
	}

	private ParserModule()
	{
	}
}
