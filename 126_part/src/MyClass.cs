/*
 * Supplies a generated parser whose Calculate scales t by 120.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
	public override float Calculate()
	{
		return (float)(t * 120f);
	}

	public MyClass()
	{
	}
}
