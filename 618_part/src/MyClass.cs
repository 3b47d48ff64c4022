/*
 * Overrides Calculate with one fixed arithmetic formula.
 */
using Talnetec.Core;

/// <summary>
/// parser
/// </summary>
public class MyClass : BaseGeneratedParser
{
	public override float Calculate()
	{
		// Example: t=20, x=50 gives 20*50/10-100, which is 0.
		return (float)(t * x / 10f - 100f);
	}
}
