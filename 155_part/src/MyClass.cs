/*
 * Overrides the base parser's calculation hook to supply a constant.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The integer literal converts implicitly and exactly to float.
        return 156;
    }
}
