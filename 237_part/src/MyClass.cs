/*
 * Overrides Calculate to scale f(1) down by fifteen.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The float divisor keeps fractions, so 7 gives about 0.4667.
        return (float)(f(1) / 15.0f);
    }
}
