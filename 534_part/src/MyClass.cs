/*
 * Rounds inherited t to one decimal, then multiplies by f(1).
 */
using System;

public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // Example: t=2.46 rounds to 2.5 before multiplying.
        return (float)(Math.Round((double)t, 1) * base.f(1));
    }

    public MyClass() { }
}
