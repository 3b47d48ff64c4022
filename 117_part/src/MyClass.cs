/*
 * Overrides the base parser's calculation hook with a constant.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Single-precision literal, so the stored value only approximates one thousandth.
        return 0.001f;
    }
}
