/*
 * Overrides Calculate to return a linear function of the inherited t.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Example: t = 0.5 gives 80 - 20 = 60.
        return 80 - 40 * t;
    }
}
