/*
 * Subclasses the base parser only to override its calculation with a constant.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{

    public override float Calculate()
    {
        // Reads no fields or inputs, so every call returns this value.
        return 0.0006f;
    }
}
