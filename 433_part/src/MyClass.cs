/*
 * Overrides Calculate to return a clamped linear function of t.
 */
using System;
using System.Linq;
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, t = 0.5 gives 0.35, and t above about 0.77 gives zero.
        return (float)Math.Max(0.0, 1.0 - t * 1.3);
    }
}
