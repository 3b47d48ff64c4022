/*
 * Scales the inherited f(12) by 1920 and returns the product as float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
	public override float Calculate()
	{
		return (float)(1920f * f(12));
	}
}
