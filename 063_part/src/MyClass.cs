/*
 * Computes s(9 * t) * 900 and raises any negative result to zero.
 */
using System;
using Talnetec.Core;
public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, s = 0.5 gives 450 and s = -0.2 gives 0.
        return Math.Max(s(9f * t) * 900f, 0f);
    }
	public MyClass() {
	}
}
