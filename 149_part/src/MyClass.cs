/*
 * Overrides the base parser's Calculate hook with a constant, reading no state.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return -0.2f;
    }
}
