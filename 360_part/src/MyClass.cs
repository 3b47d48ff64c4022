/*
 * Subclasses BaseGeneratedParser, overriding Calculate to return a fixed linear formula.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, f(1) returning 2 gives 1080 + 180 = 1260.
        return 1080f + f(1) * 90f;
    }
}
