/*
 * Returns twice the inherited f at 10, minus t, as a Single.
 */
using System;
using System.Linq;
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override System.Single Calculate()
    {
        // The multiplication by 1 leaves the value unchanged.
        return ((System.Single)(((base.f(10) * 2 * 1) - t)));
    }
}
