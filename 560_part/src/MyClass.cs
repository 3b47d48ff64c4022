/*
 * Overrides the base parser's calculation with a fixed float constant.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Same value on every call; no state is read.
        return 37f;
    }
}
