/*
 * Computes a linear value from the inherited t.
 */
using Talnetec.Core;

public class MyClass:BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, t = 4 gives 0.
        return -200f + t * 50f;
    }
}
