/*
 * Overrides Calculate to turn inherited inputs into a wrapped, scaled float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For a non-negative sum, % 1 keeps its fraction, so 0.5 gives 0.5 * 1.4 - 0.7 = 0.
        var result = ((t + x * 103.123 + c((x * 1.323))) % 1 * 1.4) - 0.7;
        return (float)result;
    }
}
