/*
 * Supplies a formula whose Calculate returns the inherited t scaled by 390.
 */
using Talnetec.Core;
public class MyClass : BaseGeneratedParser
{
	public override float Calculate()
	{
// For example, t of 2 yields 780.
return (float)(t * 390f);
	}

	public MyClass()
	{
	}
}
