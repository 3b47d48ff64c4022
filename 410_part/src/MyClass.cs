/*
 * Returns the inherited x and t multiplied together and by eight, e.g. 2 × 3 × 8 = 48.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return x * t * 8;
    }
}
