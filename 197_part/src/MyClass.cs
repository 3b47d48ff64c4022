/*
 * Calculate floors s(t * pi) at 0.1, then adds 0.2.
 */
using System;
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Example: s giving 0.05 is raised to 0.1, returning 0.3.
        return (float)(0.2 + Math.Max((double)s(t * pi), 0.1));
    }
}
