/*
 * Holds mutable float state (t, x, y, z) and two hashtables, and offers small math helpers for
 * IParser expressions: random values, sine, cosine and keyed lookups. The random overloads resolve
 * arithmetic at runtime, so callers may pass any numeric type. The hashtables stay null until
 * assigned through their properties.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using Talnetec.Core;

[System.Serializable]
public class MyClass : IParser
{
    protected double pi;
    
    protected Random rnd;
    
    protected float t;
    
    protected float x;
    
    protected float y;
    
    protected float z;
    
    protected System.Collections.Hashtable eventChannels;
    
    protected System.Collections.Hashtable fftBar;
    
    public MyClass() 
    {
        this.Initialize();
    }
    
    /// <summary>
    /// Resets the numeric state but leaves both hashtables unchanged, so they keep whatever was
    /// assigned.
    /// </summary>
    internal void Initialize()
    {
        this.pi =  System.Math.PI;
        this.rnd =  new Random();
        this.t =  0;
        this.x =  0;
        this.y =  0;
        this.z =  0;
    }
    
    public virtual float T 
    {
        get
        {
            return    this.t;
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
            return    this.x;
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
            return    this.y;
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
            return    this.z;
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
            return    this.eventChannels;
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
            return    this.fftBar;
        }
        set
        {
            this.fftBar = value;
        }
    }
    
    /// <summary>
    /// Uniform value in [0, 1) from the shared generator.
    /// </summary>
    public double rand() 
    {
        return       this.rnd.NextDouble();
    }
    
    [DuckTyped()]
    public  object rand(object v) 
    {
        // Multiplication is resolved at runtime, so v may be any boxed number; v = 10 gives a
        // value in [0, 10).
        return       RuntimeServices.InvokeBinaryOperator("op_Multiply", this.rnd.NextDouble(), v)          ;
    }
    
    [DuckTyped()]
    public  object rand(object min, object max) 
    {
        // Computes r * (max - min) + min; with min 2, max 5 and r 0.5 this gives 3.5.
        return       RuntimeServices.InvokeBinaryOperator("op_Addition",
            RuntimeServices.InvokeBinaryOperator("op_Multiply", this.rnd.NextDouble(), RuntimeServices.InvokeBinaryOperator("op_Subtraction", max, min))
            , min)     ;
    }
    
    public double sin(object v) 
    {
        // UnboxDouble converts the boxed argument to double, and Sin takes radians.
        return       System.Math.Sin(RuntimeServices.UnboxDouble(v));
    }
    
    public double s(object v) 
    {
        return       System.Math.Sin(RuntimeServices.UnboxDouble(v));
    }
    
    public double cos(object v) 
    {
        return       System.Math.Cos(RuntimeServices.UnboxDouble(v));
    }
    
    public double c(object v) 
    {
        return       System.Math.Cos(RuntimeServices.UnboxDouble(v));
    }
    
    public  object i(object v) 
    {
        // A missing key yields null, while an unassigned table throws NullReferenceException.
        return       (object)this.eventChannels[v];
    }
    
    public  object f(object v) 
    {
        return       (object)this.fftBar[v];
    }
    
    /// <summary>
    /// Returns the constant 3; subclasses may override it.
    /// </summary>
    public virtual float Calculate() 
    {
        return       3;
    }
}
