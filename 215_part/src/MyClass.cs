/*
 * Overrides Calculate to return a product of inherited helpers, scaled by 0.6, as a Single.
 */
using System;
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override Single Calculate()
    {
        // The 0.6 literal makes the product a double; the cast narrows only the final result.
        return (Single)(this.f(14) * 0.6 * this.s(this.pi * this.t));
    }
}
