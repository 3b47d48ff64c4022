/*
 * Overrides the base parser's calculation to return 0.05 minus inherited t.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Subtracts in double precision, then narrows to float.
        return (float)(0.05-t);
    }
}
