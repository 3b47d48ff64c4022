using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using Talnetec.Core;

[Serializable]
public class MyClass : IParser
{
	protected double pi;

	protected Random rnd;

	protected float t;

	protected float x;

	protected float y;

	protected float z;

	protected Hashtable eventChannels;

	protected Hashtable fftBar;

	/// <summary>
	/// Instancia do gerador randomico.
	/// </summary>
	/// <returns>
	/// A <see cref="System.Double"/>
	/// </returns>
	public double rand()
	{
		return rnd.NextDouble();
	}

	/// <summary>
	/// Get a value inferior than v.
	/// </summary>
	/// <param name="v">
	/// A <see cref="System.Object"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Double"/>
	/// </returns>
	[DuckTyped]
	public object rand(object v)
	{
		return RuntimeServices.InvokeBinaryOperator("op_Multiply", rnd.NextDouble(), v);
	}

	/// <summary>
	/// Get a value between min and max.
	/// </summary>
	/// <param name="min">
	/// A <see cref="System.Object"/>
	/// </param>
	/// <param name="max">
	/// A <see cref="System.Object"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Double"/>
	/// </returns>
	[DuckTyped]
	public object rand(object min, object max)
	{
		return RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Multiply", rnd.NextDouble(), RuntimeServices.InvokeBinaryOperator("op_Subtraction", max, min)), min);
	}

	/// <summary>
	/// Retorna o seno do valor.
	/// </summary>
	/// <param name="v">
	/// A <see cref="System.Object"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Double"/>
	/// </returns>
	public double sin(object v)
	{
		return Math.Sin(RuntimeServices.UnboxDouble(v));
	}

	/// <summary>
	/// short to sin
	/// </summary>
	/// <param name="v">
	/// A <see cref="System.Object"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Double"/>
	/// </returns>
	public double s(object v)
	{
		return Math.Sin(RuntimeServices.UnboxDouble(v));
	}

	/// <summary>
	/// Returns the cos.
	/// </summary>
	/// <param name="v">
	/// A <see cref="System.Object"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Double"/>
	/// </returns>
	public double cos(object v)
	{
		return Math.Cos(RuntimeServices.UnboxDouble(v));
	}

	/// <summary>
	/// shortcut to cos() function.
	/// </summary>
	/// <param name="v">
	/// A <see cref="System.Object"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Double"/>
	/// </returns>
	public double c(object v)
	{
		return Math.Cos(RuntimeServices.UnboxDouble(v));
	}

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

	public virtual Hashtable EventChannels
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

	public virtual Hashtable FftBar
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

	public object i(object v)
	{
		return eventChannels[v];
	}

	public object f(object v)
	{
		return fftBar[v];
	}

	public virtual float Calculate()
	{
		return (float)0.8;
	}

	public MyClass()
	{
		pi = Math.PI;
		rnd = new Random();
		t = 0;
		x = 0;
		y = 0;
		z = 0;
	}
}
