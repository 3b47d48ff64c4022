/*
 * Evaluates a linear function of the inherited t as a float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The sum is computed in double, then narrowed; t = 2 gives 0.7.
        return (float)(0.1 + (0.3 * (t)));
    }
}
