/*
 * Sums t, scaled x and c's result, wraps it modulo one, then rescales.
 */
using Talnetec.Core;

//PARSER IMPLEMENTATION

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // A sum of 2.25 wraps to 0.25, giving 0.25*1.4-1.5 = -1.15; negative sums keep their sign
        // under %.
        return (float)((t + x*103.123 + c(x * 1.323)) % 1f * 1.4 - 1.5);
    }
}
