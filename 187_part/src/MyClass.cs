/*
 * Returns one float computed from a single fixed expression.
 */
using Talnetec.Core;

public class MyClass: BaseGeneratedParser
{
	public override float Calculate()
	{
		// The sum is computed in double, then narrowed to float.
		return (float)(0.3d + 10f * f(1));
	}
}
