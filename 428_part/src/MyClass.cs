/*
 * Overrides Calculate to return half of f(14) as a float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The 2f divisor keeps the halving floating-point, so odd results keep their fraction.
        return (float)(f(14) / 2f);
    }
}
