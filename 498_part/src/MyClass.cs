/*
 * Offsets and scales one base value into a float result.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Example: 2.9 gives (2.9 - 0.9) / 20 = 0.1, computed in double.
        return (float)((base.f(12) - 0.9D) / 20D);
    }
}
