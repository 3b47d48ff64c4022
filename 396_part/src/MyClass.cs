/*
 * Supplies the engine's Calculate result as a linear function of t.
 */
using Talnetec.Core;
public class MyClass: BaseGeneratedParser
{
	public override float Calculate()
	{
		// Example: t = 1 gives 2350 - 2150 = 200.
		return 2350f + 2150f * -t;
	}
}
