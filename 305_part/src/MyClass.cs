/*
 * Computes t times the larger of one and sin(t * 100).
 */
using System;
using System.Linq;

public class MyClass: Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // Max keeps the factor at least one before scaling by t.
        return (float)(Math.Max(sin(t * 100) * 1, 1) * t);
    }
}
