/*
 * Scores as 0.1 plus 0.3 times f(14, 1).
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Arithmetic runs in double, then narrows to float.
        return (float)(0.1 + f(14, 1) * 0.3);
    }
}
