/*
 * Overrides the base Calculate hook with a linear scaling of t.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
	public override float Calculate()
	{
		// A t of 0.25 gives 90, and values of t above 1 give more than 360.
		return t*360f;
	}
}
