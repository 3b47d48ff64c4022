/*
 * Overrides the base calculation with a fixed linear formula.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
	public override float Calculate()
	{
		// Computed in double, then cast; t = 10 gives 4.01.
		return (float)(0.4 * t + 0.01);
	}
}
