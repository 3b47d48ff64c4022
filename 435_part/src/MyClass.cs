/*
 * Evaluates a fixed linear formula of the inherited value t, returned as float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
	/// <summary>
	/// Calculates the expression
	/// </summary>
	/// <returns>The next dynamical state value.</returns>
	public override float Calculate()
	{
		// With t=0 the result is 0.01, and with t=1 it is 0.005.
		return (float)((0.005 * (1f - t) + 0.005));
	}
}
