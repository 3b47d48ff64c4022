/*
 * Supplies one float result by overriding the base class's Calculate.
 */
using Talnetec.Core;
using System;
public class MyClass : BaseGeneratedParser
{
	public override float Calculate()
	{
		// The product is cast to match the float return type.
		return (Single)(base.s(t * 140) * pi * base.f(12));
	}
}
