/*
 * Overrides Calculate to return a fixed multiple of f(1).
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
	public override float Calculate
	()
	{
		// Multiplies in double precision, narrowing to float only at the end.
		return (float) (2.8*f(1));
	}
	public MyClass ()
	{
	}
}
