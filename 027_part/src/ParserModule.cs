/*
 * Holds a time value, x, y and z position values and two lookup tables, and offers random, sine
 * and cosine helpers plus a Calculate method that turns the current time into an output value.
 * Callers set T and the tables through the properties before calling Calculate, i or f, because
 * the constructor leaves both tables null.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class MyClass: Talnetec.Core.IParser {
    
    protected double pi;
    protected Random rnd;
    
    protected float t;
    protected float x;
    protected float y;
    protected float z;
    
    /// <summary>
    /// i and f index these tables by whatever key they are given, and a missing key yields null.
    /// </summary>
    protected Hashtable eventChannels, fftBar;
    
    public virtual float T {
        get { return t; }
        set { t = value; }
    }

    public virtual float X {
        get { return x; }
        set { x = value; }
    }

    public virtual float Y {
        get { return y; }
        set { y = value; }
    }

    public virtual float Z {
        get { return z; }
        set { z = value; }
    }
    
    public virtual Hashtable EventChannels {
        get { return eventChannels; }
        set { eventChannels = value; }
    }
    
    public virtual Hashtable FftBar {
        get { return fftBar; }
        set { fftBar = value; }
    }
    
    public MyClass() {
        Initialize();
    }
    
    /// <summary>
    /// Resets time and position to zero and creates a new Random, leaving the tables as they were.
    /// </summary>
    internal void Initialize() {
        pi = Math.PI;
        rnd = new Random();
        t = 0;
        x = 0;
        y = 0;
        z = 0;
    }
    
    public double rand() {
        return rnd.NextDouble();
    }
    
    [DuckTyped]
    public object rand(object v) {
        return RuntimeServices.InvokeBinaryOperator("op_Multiply", rnd.NextDouble(), v);
    }

    /// <summary>
    /// Maps a draw in [0, 1) onto [min, max): min 2, max 5 and a draw of 0.5 give 0.5 * 3 + 2 =
    /// 3.5.
    /// </summary>
    [DuckTyped]
    public object rand(object min, object max) {
        return RuntimeServices.InvokeBinaryOperator("op_Addition",
            RuntimeServices.InvokeBinaryOperator("op_Multiply", rnd.NextDouble(),
                RuntimeServices.InvokeBinaryOperator("op_Subtraction", max, min)),
            min);
    }
    
    /// <summary>
    /// UnboxDouble turns the boxed argument into a double before taking the sine.
    /// </summary>
    public double sin(object v) {
        return Math.Sin(RuntimeServices.UnboxDouble(v));
    }

    public double s(object v) {
        return Math.Sin(RuntimeServices.UnboxDouble(v));
    }

    public double cos(object v) {
        return Math.Cos(RuntimeServices.UnboxDouble(v));
    }

    public double c(object v) {
        return Math.Cos(RuntimeServices.UnboxDouble(v));
    }
    
    public object i(object v) {
        return eventChannels[v];
    }
    
    public object f(object v) {
        return fftBar[v];
    }
    
    /// <summary>
    /// The result stays between -0.1 and 0.1, and at t = 0 it is 0.
    /// </summary>
    public virtual float Calculate() {
        return (float)(0.1*s(t * 6.28 * 3));
    }

}
[global::System.Runtime.CompilerServices.CompilerGlobalScopeAttribute()]
public sealed class ParserModule {
    /// <summary>
    /// Only writes a loading message to the console.
    /// </summary>
    private static void Main(string[] argv) {
        System.Console.WriteLine("loading boo stuff");
    }

    private ParserModule() {
    }
}
