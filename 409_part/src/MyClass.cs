/*
 * Overrides the inherited calculation with a constant result, using no parameters or state.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return 480f;
    }
}
