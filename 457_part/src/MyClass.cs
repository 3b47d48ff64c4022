/*
 * Returns 2.5 percent of f(24) as the calculated float result.
 */
using Talnetec.Core;
using static Talnetec.Core.MathFunctions;
using static Talnetec.Core.Constants;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, f(24) of 200 yields 5.
        return (float)(f(24) * 0.025);
    }
}
