/*
 * Overrides the base calculation to return inherited t scaled by 1.5.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Multiplies in double precision, then narrows to float; t = 4 gives 6.
        return (float)(t * 1.5);
    }
}
