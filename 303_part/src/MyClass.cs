/*
 * Overrides the base parser's calculation so it always reports one constant value.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return 0.04f;
    }
}
