/*
 * Returns x weighted by 9(1 - t) plus x*pi*1.2 weighted by t, as a float.
 */
using System;
using Talnetec.Core;
using Object = System.Object;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // At t = 0 this gives 9x, and at t = 1 only x*pi*1.2 remains.
        return (float)(x * (9f - t * 9f) + t * x * pi * 1.2);
    }
}
