/*
 * Supplies Calculate as a linear function of the inherited t.
 */
using Talnetec.Core;

public class MyClass:BaseGeneratedParser
{
    public override float Calculate()
    {
        // Evaluated in double, then narrowed; t=2 gives 0.618f.
        return (float)(0.018 + 0.3 * t);
    }
}
