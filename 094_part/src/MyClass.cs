/*
 * Scales the inherited t linearly into a capped float result.
 */
using Talnetec.Core;
using System;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The cap holds until t exceeds 0.97, and t=0.99 gives 20.
        return (float)Math.Min(60f, 2000f * (1f - t));
    }
}
