/*
 * Returns 1130 minus 300 times c of six times t, as a Single.
 */
using System;

public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override Single Calculate()
    {
        // When c returns 1 this gives 830; when it returns 0, 1130.
        return (Single)(1130 - c(t * 6) * 300);
    }
}
