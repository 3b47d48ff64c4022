/*
 * Calculate returns a linear function of t: -100 plus 48 per unit.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, t = 2 gives -100 + 96 = -4.
        return (float)(-100.0f + t* 48.0f);
    }
}
