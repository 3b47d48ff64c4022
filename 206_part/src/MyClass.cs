/*
 * Overrides the base Calculate hook with a linear function of t.
 */
using System;

using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override Single Calculate()
    {
        // For example, t = 0.5 gives -450 - 1000 = -1450.
        return (Single)(-450f - (t*2000f));
    }

    public MyClass()
    {
    }
}
