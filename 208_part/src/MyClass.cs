/*
 * Overrides the base parser's calculation with one that reads no parsed state.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return 44;
    }
}
