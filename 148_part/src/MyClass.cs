/*
 * Overrides Calculate to evaluate a linear formula of the inherited t.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For t = 1 this yields -990, and t = 0 yields 1900.
        return (float)(1900f + 2890f * -t);
    }
}
