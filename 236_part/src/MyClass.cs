/*
 * Overrides the inherited Calculate with a constant result that reads no input, fields or base
 * state.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
	public override float Calculate()
	{
		return 520.0f;
	}
}
