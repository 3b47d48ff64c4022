/*
 * Overrides Calculate so the result does not vary with t.
 */
using System;
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // A finite sine times 0 is 0, so Max gives 1 and the result is 0.1.
        return (float) (Math.Max(sin((t * 10f)) * 0f, 1f) * 0.1);
    }
    
}
