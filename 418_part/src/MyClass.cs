/*
 * Overrides Calculate to return 3 minus 1.5 times t.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The math is done in double and then cast to float, so t = 2 gives 0.
        return (float)(3d - 1.5 * t);
    }
}
