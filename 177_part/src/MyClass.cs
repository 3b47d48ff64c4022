/*
 * Overrides Calculate to return one float built from t and f(1).
 */
using System;
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
	public override float Calculate()
	{
		// Math is done in double, then narrowed to float on return.
		return ((float)(((Math.Cosh(t) * 19) * (0.009 * f(1)))));
	}
}
