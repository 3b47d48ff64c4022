/*
 * Overrides Calculate to return a linear function of t.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Computed in double, narrowed to float; t=5 gives 0.15.
        return (float) (0.1 + t*0.01);
    }
}
