/*
 * Overrides Calculate, combining the inherited t and s into a float.
 */
using Talnetec.Core;
using System.Runtime.CompilerServices;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // If s returns 1, the result is 89; if it returns 0, 80.
        return (float)(80f + base.s(t * 10f) * 9f);
    }
}
