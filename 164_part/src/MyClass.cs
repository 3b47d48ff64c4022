/*
 * Overrides the base parser's Calculate so that every call returns the same constant, without
 * reading any input or state.
 */
using Talnetec.Core;

public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        return -173f;
    }
}
