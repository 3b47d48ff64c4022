/*
 * Calculate returns the result of f(24) scaled by 0.02.
 */
using Talnetec.Core;
using System.Numerics;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The double product is narrowed to float, so 50 gives 1.
        return (float)(f(24) * 0.02);
    }
}
