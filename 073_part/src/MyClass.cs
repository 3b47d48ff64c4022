/*
 * Overrides Calculate to evaluate one fixed product, narrowed to float.
 */
using Talnetec.Core;

public class MyClass : Talnetec.Core.BaseGeneratedParser
{
	
	
	public override float Calculate ()
	{
		// Example: t = 0.8 gives 1.0 × f(13) × 6, so six times f(13).
		return (float)((0.2 + t) * f (13) * 6);
	}
}
