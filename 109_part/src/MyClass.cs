/*
 * Overrides Calculate from BaseGeneratedParser, ignoring any input or state.
 */
using Talnetec.Core;
public class MyClass : BaseGeneratedParser
{
	public override float Calculate()
	{
		// The int literal converts implicitly to the float -100.
		return -100;
	}
}
