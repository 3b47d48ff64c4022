/*
 * Gives expressions a context to run in. MyClass holds a time t, coordinates x, y, z, a random
 * generator and two lookup tables, and offers short math and lookup helpers; Calculate returns t.
 * The constructor runs Initialize, which creates the generator and sets all four values to zero.
 * ParserModule's Main only prints a line.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;

[Serializable]
public class MyClass : Talnetec.Core.IParser {
	
    protected double pi;
    protected System.Random rnd;
    protected float t;
    protected float x;
    protected float y;
    protected float z;
    protected Hashtable eventChannels;
    protected Hashtable fftBar;
    
    public virtual float T { get { return t; } set { t = value; } }
    public virtual float X { get { return x; } set { x = value; } }
    public virtual float Y { get { return y; } set { y = value; } }
    public virtual float Z { get { return z; } set { z = value; } }
    public virtual Hashtable EventChannels { get { return eventChannels; } set { eventChannels = value; } }
    public virtual Hashtable FftBar { get { return fftBar; } set { fftBar = value; } }

    public double rand() {
        return rnd.NextDouble();
		} 
	
	[Boo.Lang.DuckTyped]
	public object rand(object v) {
        // Multiplies a fresh value in [0, 1) by v through Boo's runtime operator dispatch, so v
        // can be any type that supports op_Multiply with a double; for example, v = 10 gives a
        // value in [0, 10).
        return RuntimeServices.InvokeBinaryOperator("op_Multiply", rnd.NextDouble(), v);
	}
	[Boo.Lang.DuckTyped]
	public object rand(object min, object max) {
        // Computes r * (max - min) + min with r in [0, 1); for example, min 2, max 5 and r 0.5
        // give 3.5.
        return RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Multiply", rnd.NextDouble(), RuntimeServices.InvokeBinaryOperator("op_Subtraction", max, min)), min);
	}
    
    public double sin(object v) { return Math.Sin(RuntimeServices.UnboxDouble(v)); }
    public double s(object v) { return Math.Sin(RuntimeServices.UnboxDouble(v)); }
    public double cos(object v) { return Math.Cos(RuntimeServices.UnboxDouble(v)); }
    public double c(object v) { return Math.Cos(RuntimeServices.UnboxDouble(v)); }
    /// <summary>
    /// Hashtable's indexer returns null for a key that isn't present.
    /// </summary>
    public object i(object v) { return eventChannels[v]; } 
    public object f(object v) { return fftBar[v]; } 

    // HERE is the actual expression
    public virtual float Calculate() {
        return t;
    }

    public MyClass() {
        Initialize();
    }

    // set it all up
   		internal void Initialize() {
			pi = Math.PI; 
            rnd = new System.Random(); 
			t = 0;  x = 0; y = 0; z = 0; 
		} // end intialize.

}

[CompilerGlobalScope]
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
