/*
 * Subclasses the parser base so that every Calculate call yields one constant.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
	public override float Calculate()
	{
	return -90F;
	}
}
