/*
 * Overrides Calculate to return the result of s(t) multiplied by sixty.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
	public override float Calculate()
	{
		// Example: 1.5 becomes 90.
		return (float)(s(t) * 60f);
	}
}
