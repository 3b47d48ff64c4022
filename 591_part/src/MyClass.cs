/*
 * Returns the inherited y times t, scaled by 0.03, as float.
 */
using Talnetec.Core;

public class MyClass: BaseGeneratedParser
{
    public override float Calculate()
	{
		// Computed in double, then cast: y=100, t=2 gives 6.
		return (float)(y * 0.03 * t);
	}
}
