/*
 * Subclasses BaseGeneratedParser so that Calculate ignores all state and returns a constant.
 */
using Talnetec.Core;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        return -1400f;
    }

    public MyClass()
    {
    }
}
