/*
 * Overrides Calculate to return the constant -72, reading no state or input.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
	public override float Calculate()
	{
		return -72;
	}
}
