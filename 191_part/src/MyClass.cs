/*
 * Overrides the base parser's Calculate so it always returns the constant -500.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return -500;
    }
}
