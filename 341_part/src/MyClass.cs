/*
 * Overrides the base parser's calculation so it returns a constant.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The int literal converts implicitly to 36f.
        return 36;
    }
}
