/*
 * Overrides Calculate with a fixed linear expression in inherited t.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Evaluated in double, then narrowed to float; t=1 gives -2.2.
        return (float)(2-4.2*t);
    }
}
