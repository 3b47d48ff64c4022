/*
 * Overrides the base parser's calculation hook; the result ignores all input and state.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return 288f;
    }
}
