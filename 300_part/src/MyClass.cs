/*
 * Fixed-result parser overriding the base class's Calculate.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // No state is read, so every call returns the same value.
        return 7f;
    }

    public MyClass() { }
}
