/*
 * Overrides the parser's calculation with a constant that reads no inherited state.
 */
using Talnetec.Core;
using Talnetec.Core.Maths;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return 2880F;
    }
}
