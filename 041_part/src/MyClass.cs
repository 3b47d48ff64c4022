/*
 * Overrides Calculate to return one linearly falling value.
 */
using Talnetec.Core;

public class MyClass: BaseGeneratedParser
{
	public override float Calculate()
	{
		// For t = 0.25: 3096 * 0.75 = 2322.
		return (float)((3096) * (1.000000f - t));
	}
}
