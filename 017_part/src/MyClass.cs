/*
 * Returns the inherited value t scaled by 0.003 as a float.
 */
using Talnetec.Core;
using Talnetec.Interfaces;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Computed in double, then narrowed; t = 1000 gives 3.
        return (float)(0.003 * t);
    }
}
