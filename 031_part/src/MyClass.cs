/*
 * Overrides Calculate to return t scaled by 1900, as a float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, t of 2 yields 3800.
        return (float)( (t) * 1900f);
    }
}
