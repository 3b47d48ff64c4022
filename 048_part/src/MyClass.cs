/*
 * Overrides Calculate to return the product of t and pi as a float.
 */
using Talnetec.Core;

public class MyClass : Talnetec.Core.BaseGeneratedParser
{
	public override float Calculate()
	{
		return ((float)((t * pi)));
	}
	
	public MyClass()
	{
	}
}
