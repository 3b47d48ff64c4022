/*
 * Overrides Calculate with a linear expression in t, computed in double precision.
 */
using Talnetec.Core;

public class MyClass: BaseGeneratedParser
{
    public override float Calculate()
    {
        // At t = 2 this gives 0.63; the result is narrowed to float.
        return (float)(0.73 - t * 0.05);
    }
}
