/*
 * Overrides the base parser's calculation with a constant result.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // No input or state is read, so every call matches.
        return -0.4f;
    }
}
