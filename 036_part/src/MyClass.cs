/*
 * Overrides the base parser's Calculate with a constant result, ignoring any input.
 */
using System;
using Talnetec.Core;
public class MyClass : BaseGeneratedParser
{
	public override Single Calculate()
	{
		// The F suffix makes this a Single literal, matching the return type.
		return 102F;
	}
	
	
}
