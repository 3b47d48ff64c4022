/*
 * Subclasses BaseGeneratedParser so Calculate always returns one constant, keeping no state.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public MyClass()
    {
    }

    public override float Calculate()
    {
        return -16f;
    }
}
