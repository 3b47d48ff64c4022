/*
 * Sums a floored linear ramp in t with two further terms.
 */
using Talnetec.Core;
using System;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The ramp -427 + 200t stops falling at -627 once t reaches -1.
        return (float)(Math.Max(-627 , -427 + t * 200 ) + s( t * pi ) * 25 - ( 1 - t) * 15 );
    }
}
