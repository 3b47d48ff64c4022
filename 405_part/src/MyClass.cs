/*
 * Overrides the parser's calculation with one fixed linear formula.
 */
using Talnetec;
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Computed in double, then cast to float; t = 1 gives 0.
        return (float)(0.001-t*0.001);
    }
}
