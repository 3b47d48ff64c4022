/*
 * Overrides the base calculation to return one fixed number.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        float sum = 0;
        // The constant replaces the zero start, so the result is always 185.
        sum = 185;
        return sum;
    }
}
