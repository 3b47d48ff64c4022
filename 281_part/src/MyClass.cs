/*
 * Overrides the base Calculate with a constant result.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        float r0;

        // Exactly representable as a float, so no rounding occurs.
        r0 = 3096f;

        return r0;
    }
}
