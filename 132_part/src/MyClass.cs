/*
 * Calculate returns t negated and scaled by 600.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, t = 0.5 gives -300.
        return (float)(-t * 600f);
    }
}
