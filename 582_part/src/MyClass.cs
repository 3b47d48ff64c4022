/*
 * Returns 350 minus 500 times t, as a float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
	public override float Calculate()
	{
		// For example, t = 1 gives 350 - 500 = -150.
		return (float)(0+350f + (-500f )*t);
	}
	
}
