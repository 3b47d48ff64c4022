/*
 * Overrides Calculate to return s(t) times minus one hundred, minus five hundred.
 */
using System;

using Talnetec.Core;

public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override global::System.Single Calculate()
    {
        // Example: s(t) of 2 gives 2*-100-500 = -700.
        return global::System.Convert.ToSingle(s(t)*-100f-500f);
    }
}
