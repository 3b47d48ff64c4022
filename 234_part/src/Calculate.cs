/*
 * Evaluates a fixed formula of a time value t and offers helpers that take untyped arguments:
 * random draws, sine, cosine and lookups in two tables. The properties expose t, x, y, z and the
 * two Hashtables. The constructor creates the random source and zeroes the four coordinates, but
 * the tables stay null until a caller assigns them, so i and f need that done first. Calculate
 * reads only t.
 */
using Boo.Lang;

using System;
using System.Collections;

[System.Serializable]
public class MyClass : Talnetec.Core.IParser
{
    protected double pi;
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
            return t;
        }
        set
        {
            t = (float)value;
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
            x = (float)value;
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
            y = (float)value;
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
            z = (float)value;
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
    public  double rand()
    {
        return rnd.NextDouble();
    }
    [Boo.Lang.DuckTypedAttribute]
    public object rand(object v)
    {
        // Scales a draw in [0, 1) by v, with multiplication resolved at run time, so v may be any
        // value whose type supports multiplying by a double.
        return Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Multiply", rnd.NextDouble(), v);
    }
    [Boo.Lang.DuckTypedAttribute]
    public object rand(object min, object max)
    {
        // Computes min + draw * (max - min); e.g. min 2, max 6, draw 0.25 gives 2 + 0.25 * 4 = 3.
        return Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Multiply", rnd.NextDouble(), Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", max, min)), min);
    }
    public  double sin(object v)
    {
        // UnboxDouble turns the boxed argument into a double; Math.Sin treats it as radians.
        return Math.Sin(Boo.Lang.Runtime.RuntimeServices.UnboxDouble(v));
    }
    public  double s(object v)
    {
        return Math.Sin(Boo.Lang.Runtime.RuntimeServices.UnboxDouble(v));
    }
    public  double cos(object v)
    {
        return Math.Cos(Boo.Lang.Runtime.RuntimeServices.UnboxDouble(v));
    }
    public  double c(object v)
    {
        return Math.Cos(Boo.Lang.Runtime.RuntimeServices.UnboxDouble(v));
    }
    public  object i(object v)
    {
        // A Hashtable indexer returns null for a missing key instead of throwing.
        return eventChannels[v];
    }
    public  object f(object v)
    {
        return fftBar[v];
    }
    public virtual float Calculate()
    {
        MyClass b = this;
        // For t = 2 this gives 5 + sin(2) ≈ 5.909; for t = 0 it gives 0.
        return (float)(2.5 * t + b.s(t));
    }
    public MyClass()
    {
        MyClass b = this;
        b.InitializeComponent();
    }
    internal void InitializeComponent()
    {
        this.pi = Math.PI;
        this.rnd = new Random();
        this.t = 0;
        this.x = 0;
        this.y = 0;
        this.z = 0;
        
    }
}
[System.Runtime.CompilerServices.CompilerGlobalScope()]
public sealed class ParserModule
{
    private static void Main(string[] argv)
    {
        // Only prints a line and never creates MyClass.
        Console.WriteLine("loading boo stuff");
    }
    private ParserModule()
    {
    }
}
