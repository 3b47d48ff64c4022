/*
 * Overrides the base parser's calculation to return a constant, reading no state.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return 81f;
    }
}
