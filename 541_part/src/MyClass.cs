/*
 * Overrides Calculate to return a value linear in t.
 */
using System.Runtime.CompilerServices;

public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // Evaluated in double, then narrowed to float; t = 4 gives 1.0.
        return (float)(0.6 + t * 0.1);
    }
}
