/*
 * Overrides the base parser's calculation with a fixed linear formula.
 */
using System.Collections.Concurrent;
using Talnetec.Data.Generator;
using Talnetec.Core;
using Talnetec.Data;


public class MyClass : Talnetec.Core.BaseGeneratedParser
{
public override float Calculate()
{
// Computed in double, then narrowed to float; t=100 gives 7.
return (float)((((0+(t*(0.07))))));
}
}
