/*
 * Overrides Calculate with a linear expression in t.
 */
using Talnetec.Core;
using System.Numerics;
using static Talnetec.Core.Instructions;
using static Talnetec.Core.StringLiterals;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Crosses zero at t = 0.4; t = 0.5 gives -30.
        return (float)(120f - t * 300f);
    }
}
