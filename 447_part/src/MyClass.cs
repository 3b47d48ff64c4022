/*
 * Evaluates one fixed linear formula on a single value.
 */
using Talnetec.Core;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
	public override float Calculate()
	{
// Example: a value of 2 gives 2 * -100 - 150 = -350.
return (float)((s(t) * -100f) - 150f);
	}
}
