/*
 * Overrides Calculate from BaseGeneratedParser; it reads no state and returns one constant.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return 1977.6f;
    }
}
