/*
 * Overrides Calculate to return a fixed offset plus a scaled f(14) value.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Computed in double, then narrowed to float; f(14)=50 gives 1.001.
        return (float)((0.001) + (base.f(14) * 0.02));
    }
}
