/*
 * Subclasses BaseGeneratedParser so that Calculate always returns -960, regardless of any state.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return -960f;
    }
}
