/*
 * Overrides the base parser's Calculate hook with a constant.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Reads no state, so every call yields the same result.
        return 0.25f;
    }
}
