/*
 * Supplies one fixed formula through the Calculate override.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
	public override float Calculate()
	{
		// Evaluated in double, then narrowed to float; x=1, t=1 gives 0.08.
		return (float) (0.04*x + x*t*0.04);
	}
}
