/*
 * Supplies a parser whose calculation reads no input or state, yielding one constant.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
	public override float Calculate()
	{
		return 280.0f;
	}
}
