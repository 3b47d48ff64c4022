/*
 * Overrides the base parser's Calculate with one fixed arithmetic expression.
 */
using System.Numerics;
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For t = 0.5, this returns -512.
        return ((float)((-t) * 1024f));
    }
}
