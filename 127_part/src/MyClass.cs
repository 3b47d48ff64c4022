/*
 * Overrides the base calculation with a linear map of the inherited t.
 */
using Talnetec.Core;
using Talnetec.Core.Utils;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{

public override float Calculate()
{
// For example, t = 0.5 yields 300.
return (float)(t * 400f + 100f);
}
}
