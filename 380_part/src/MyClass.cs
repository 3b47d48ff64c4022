/*
 * Returns the inherited t scaled by 1900, so t = 2 gives 3800.
 */
using Talnetec.Core;

public class MyClass:BaseGeneratedParser
{
    public override float Calculate()
    {
        return 1900f * t;
    }
}
