/*
 * Evaluates a time-based formula for an IParser host: Calculate reads t and returns
 * sin(0.4·t·π·32)+0.01. The constructor runs Initialize, which sets pi, creates rnd and zeroes t,
 * x, y and z, so the rand overloads work from construction on. The generic rand overloads do their
 * arithmetic through RuntimeServices, so operand types are resolved at run time. i and f read
 * entries from two hashtables that must be set from outside.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;

[Serializable]
public class MyClass: Talnetec.Core.IParser
{
    protected double pi;
    protected Random rnd;
    protected float t;
    protected float x;
    protected float y;
    protected float z;
    protected Hashtable eventChannels;
    protected Hashtable fftBar;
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
        // Scales a value in [0,1) by v, e.g. 0.5 and 10 give 5.
        return RuntimeServices.InvokeBinaryOperator("op_Multiply", rnd.NextDouble(), v);
    }
    
    [Boo.Lang.DuckTyped()]
    public object rand(object min, object max)
    {
        // Computes min + r·(max − min); with r = 0.25, min 2 and max 6 this gives 3.
        return RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Multiply", rnd.NextDouble(), RuntimeServices.InvokeBinaryOperator("op_Subtraction", max, min)), min);
    }
    
    public double sin(object v)
    {
        // The argument is unboxed to a double and taken as radians.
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
    
    public object i(object v)
    {
        // Initialize leaves eventChannels and fftBar unset, so EventChannels and FftBar must be
        // assigned before i or f are called.
        return eventChannels[v];
    }
    
    public object f(object v)
    {
        return fftBar[v];
    }
    
    public virtual float Calculate()
    {
        MyClass _ = this;
        // For t = 0.5 the argument is 6.4π, whose sine equals sin(0.4π) ≈ 0.951, so the result is
        // about 0.961.
        return (float)(_.s(0.4 * t * pi * 32) + 0.01);
    }
    
    public MyClass()
    {
        MyClass _ = this;
        _.Initialize();
    }
    
    internal void Initialize()
    {
        pi = Math.PI;
        rnd = new Random();
        t = 0;
        x = 0;
        y = 0;
        z = 0;
    }
}
