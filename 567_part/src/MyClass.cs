/*
 * Overrides the inherited parser's Calculate hook to return a constant, ignoring all input.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return 16f;
    }
}
