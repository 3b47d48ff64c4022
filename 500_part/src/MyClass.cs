/*
 * Overrides Calculate from BaseGeneratedParser; no input or state affects the result.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return 17280f;
    }
}
