/*
 * Overrides the base parser's Calculate, computing its result from the inherited t.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, t = 0.5 gives 0.002; the arithmetic runs in double, then narrows to float.
        return (float)(0.004 - t * 0.004);
    }
}
