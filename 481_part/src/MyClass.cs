/*
 * Computes the formula result as two plus the inherited value t.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For t = 3, returns 5f.
        return (2f + t);
    }
}
