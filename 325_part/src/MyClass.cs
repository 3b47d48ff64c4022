/*
 * Overrides Calculate to evaluate one fixed formula.
 */
using Talnetec.Core;

public class  MyClass : BaseGeneratedParser
{
	public override float Calculate()
	{
		// Division binds first: f(1) = 80 gives 6 - 2 = 4.
		return (float)( 6f - f(1) / 40f);
	}
}
