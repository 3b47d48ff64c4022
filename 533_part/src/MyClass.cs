/*
 * Overrides Calculate to return minus x times t, scaled by 0.005.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
	public override float Calculate()
	{
		// Evaluated in double, then narrowed; x=2, t=10 gives -0.1.
		return (float)(-x * t * 0.005);
	}
	 public MyClass()
	{
	}
}
