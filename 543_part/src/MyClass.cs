/*
 * Scores a result as a 0.7 baseline plus 0.3 times one value.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Computed in double, then cast to float; a value of 1 gives 1.0.
        return (float)(0.7 + 0.3 * f(14, 20));
    }
}
