/*
 * Computes a value that starts at 400 and falls by 550 per unit of t.
 */
using Talnetec.Core;
using Talnetec.Core.Expressions;
using Talnetec.Core.Expressions.Maths;
using Talnetec.Core.Expressions.Misc;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Worked example: at t = 1 this gives -150, because the result is not clamped.
        return (float)(400f + t*-550f);
    }
}
