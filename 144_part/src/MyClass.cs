/*
 * Produces a float, 200 minus nine times a value from the base type.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Example: if s returns 10, the result is 200 - 90 = 110.
        return 200f - base.s(t * 10f) * 9f;
    }
}
