/*
 * Overrides Calculate to return f(14) scaled by 1900.
 */
using Talnetec.Core;
using System;
public class MyClass : Talnetec.Core.BaseGeneratedParser
{
	public override float Calculate()
	{
		// For example, f(14) returning 0.5 gives 950.
		System.Single result = 1900f * f(14);
		return (float) result;
	}
}
