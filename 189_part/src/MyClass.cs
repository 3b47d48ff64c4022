/*
 * Supplies a fixed float result through the Calculate override.
 */
using Talnetec.Core;
public class MyClass : BaseGeneratedParser
{
	public override float Calculate()
	{
	// Unary minus applies to 5 first, so 2 + (-5) = -3.
	return 2f+-5f;
	}
}
