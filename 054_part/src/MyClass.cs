/*
 * Overrides the base parser's Calculate so it yields a constant and reads no state.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return 500f;
    }
}
