/*
 * Returns a float that rises linearly with the inherited t.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
	public override float Calculate()
	{
		// Computed in double, then narrowed; t = 2 gives 0.12.
		return (float)(0.02 + this.t * 0.05);
	}
}
