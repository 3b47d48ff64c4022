/*
 * Computes one single-precision value: base.f(4) divided by 1.2 plus eight times t.
 */
using System;

using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
	#region WrappedMethods

	public override Single Calculate()
	{
		// Division is in double, so t = -0.15 yields infinity or NaN, not an exception.
		return (Single)(base.f(4)/(1.2d+t*8f));
	}

	#endregion
}
