using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using Talnetec.Core;

[Serializable]
public class MyClass : IParser {
	
	public double rand() {
		return rnd.NextDouble();
	}
	
	[Boo.Lang.DuckTyped()]
	public object rand(object v) {
		// Scales a draw in [0, 1) by v through runtime operator dispatch, so v may be any boxed
		// numeric type; with v = 10 the result lies in [0, 10).
		return RuntimeServices.InvokeBinaryOperator("op_Multiply", rnd.NextDouble(), v);
	}
	
	[Boo.Lang.DuckTyped()]
	public object rand(object min, object max) {
		// Maps a [0, 1) draw into [min, max): a draw of 0.5 with min 2 and max 5 gives 0.5 * 3 + 2
		// = 3.5.
		return RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Multiply", rnd.NextDouble(), RuntimeServices.InvokeBinaryOperator("op_Subtraction", max, min)), min);
	}
	
	public virtual float Calculate() {
		// Needs FftBar set beforehand, because the constructor leaves fftBar null and f(12)
		// indexes it; with x, y and t at zero the sine term vanishes and the result is 0.5 times
		// the bar stored under key 12.
		return RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", x + this.s(((x * 3) + (y * 7)) + (t * 10)) * 0.4 * t, RuntimeServices.InvokeBinaryOperator("op_Multiply", 0.5, this.f(12))));
	}
	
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
		// Missing keys yield null from the Hashtable.
		return eventChannels[v];
	}
	
	public object f(object v) {
		return fftBar[v];
	}
	
	protected double pi;
	
	protected System.Random rnd;
	
	protected float t;
	
	protected float x;
	
	protected float y;
	
	protected float z;
	
	protected Hashtable eventChannels;
	
	protected Hashtable fftBar;
	
	public MyClass() {
		this._initializeInstance();
	}
	
	/// <summary>
	/// Leaves eventChannels and fftBar unset; callers supply them through the properties.
	/// </summary>
	internal void _initializeInstance() {
		pi = Math.PI;
		rnd = new System.Random();
		t = 0;
		x = 0;
		y = 0;
		z = 0;
	}
	
	public virtual float T {
		get {
			return t;
		}
		set {
			t = value;
		}
	}
	
	public virtual float X {
		get {
			return x;
		}
		set {
			x = value;
		}
	}
	
	public virtual float Y {
		get {
			return y;
		}
		set {
			y = value;
		}
	}
	
	public virtual float Z {
		get {
			return z;
		}
		set {
			z = value;
		}
	}
	
	public virtual Hashtable EventChannels {
		get {
			return eventChannels;
		}
		set {
			eventChannels = value;
		}
	}
	
	public virtual Hashtable FftBar {
		get {
			return fftBar;
		}
		set {
			fftBar = value;
		}
	}
}
