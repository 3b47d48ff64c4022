/*
 * Holds the variables and helper functions that an expression is evaluated against: t, x, y, z, a
 * random source, and two hashtables looked up by key. Calculate reads fftBar entry 14 through f,
 * multiplies it by 100 and returns the result as a float. The constructor runs __Init__, which
 * creates the Random and zeroes t, x, y and z. The two hashtables start null and must be assigned
 * before i, f or Calculate is called.
 */
using System;
using System.Collections;

[Serializable()]
public class MyClass:  Talnetec.Core.IParser
{
	
	protected System.Random rnd;
	protected float t;
	protected float x;
	protected float y;
	protected float z;
	protected Hashtable eventChannels;
	protected Hashtable fftBar;
	
	public virtual float T{
		get {
			return t;
		}
		set { t=value; }
	}
	public virtual float X{
		get {
			return x;
		}
		set { x=value; }
	}
	public virtual float Y{
		get {
			return y;
		}
		set { y=value; }
	}
	public virtual float Z{
		get {
			return z;
		}
		set { z=value; }
	}
	public virtual Hashtable EventChannels{
		get {
			return eventChannels;
		}
		set { eventChannels=value; }
	}
	public virtual System.Collections.Hashtable FftBar{
		get {
			return fftBar;
		}
		set { fftBar=value; }
	}
	
	public double rand() {
		return rnd.NextDouble();
	}
	
	[Boo.Lang.DuckTyped()]
	public object rand(object  v) {
		return Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Multiply", (object)rnd.NextDouble(), v);
	}
	
	[Boo.Lang.DuckTyped()]
	public object rand(object  min, object  max) {
		object range = Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", max, min);
		object scaled = Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Multiply", (object)rnd.NextDouble(), range);
		return Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", scaled, min);
	}
	
	public double s(object v) {
		// The value is unboxed to double and taken as radians.
		return Math.Sin(Boo.Lang.Runtime.RuntimeServices.UnboxDouble(v));
	}
	
	public  double c( object v) {
		return Math.Cos(Boo.Lang.Runtime.RuntimeServices.UnboxDouble(v));
	}
	
	public object  i( object v) {
		return ((object)eventChannels[v]);
	}
	
	public object  f( object v) {
		return ((object)fftBar[v]);
	}
	
	public virtual float Calculate() 
	{
		MyClass  myst= this;
		return Boo.Lang.Runtime.RuntimeServices.UnboxSingle(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Multiply", myst.f(14), (object)100d));
	}
	public MyClass() // Constructor	
	{
		MyClass  myst= this;
		myst.__Init__();
	}
	
	internal void __Init__() 
	{
	   rnd=new System.Random();
	   t=0;
	   x=0;
	   y=0;
	   z=0;
	}
}
