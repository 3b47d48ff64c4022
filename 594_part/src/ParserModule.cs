/*
 * Supplies a small set of expression helpers over shared state: a time value t, coordinates x, y
 * and z, and two lookup tables. Random values, sine and cosine, and table lookups by key are
 * offered as short methods. The constructor seeds that state, but the two tables must be assigned
 * through EventChannels and FftBar before i or f is called.
 */
using System;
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

    protected System.Collections.Hashtable eventChannels;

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

    /// <summary>
    /// Returns a value in [0, 1) from the instance's own Random.
    /// </summary>
    public double rand()
    {
        return rnd.NextDouble();
    }

    /// <summary>
    /// Scales a value in [0, 1) by v through runtime operator dispatch, so v may be any type that
    /// supports multiplication.
    /// </summary>
    [DuckTyped]
    public object rand(object v)
    {
        return RuntimeServices.InvokeBinaryOperator("op_Multiply", rnd.NextDouble(), v);
    }

    /// <summary>
    /// Computes min + r * (max - min); for example, min 2, max 6 and r 0.25 give 3.
    /// </summary>
    [DuckTyped]
    public object rand(object min, object max)
    {
        object range = RuntimeServices.InvokeBinaryOperator("op_Subtraction", max, min);
        object scaled = RuntimeServices.InvokeBinaryOperator("op_Multiply", rnd.NextDouble(), range);
        return RuntimeServices.InvokeBinaryOperator("op_Addition", scaled, min);
    }

    /// <summary>
    /// The argument is treated as radians after being unboxed to double.
    /// </summary>
    public double sin(object v)
    {
        return Math.Sin(RuntimeServices.UnboxDouble(v));
    }

    public double s(object v)
    {
        return Math.Sin(RuntimeServices.UnboxDouble(v));
    }

    public double cos(object v)
    {
        return Math.Cos(RuntimeServices.UnboxDouble(v));
    }

    public double c(object v)
    {
        return Math.Cos(RuntimeServices.UnboxDouble(v));
    }

    /// <summary>
    /// Hashtable's indexer yields null for a key that is not present instead of throwing.
    /// </summary>
    public object i(object v)
    {
        return eventChannels[v];
    }

    public object f(object v)
    {
        return fftBar[v];
    }

    public MyClass()
    {
        InitializeFields();
    }

    /// <summary>
    /// Resets t, x, y and z to zero and creates a fresh Random for each instance.
    /// </summary>
    internal void InitializeFields()
    {
        pi = Math.PI;
        rnd = new Random();
        t = 0;
        x = 0;
        y = 0;
        z = 0;
    }

    /// <summary>
    /// Scales the time value by four; for example, t = 2.5 gives 10.
    /// </summary>
    public virtual float Calculate()
    {
        return t * 4;
    }
}
[global::System.Runtime.CompilerServices.CompilerGlobalScope]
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
