/*
 * Overrides the inherited calculation with a fixed linear formula.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // If f(1) were 2, this returns 1080 + 60 = 1140.
        return (float)(1080f + 30f * f(1));
    }
}
