/*
 * Overrides the base parser's calculation with a constant result.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The integer literal 30 converts implicitly to float 30f.
        return 30;
    }
}
