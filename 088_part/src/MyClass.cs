/*
 * Overrides the base calculation to return a constant.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    // Constructor
    public MyClass()
    {
    }

    // Method implementation
    public override float Calculate()
    {
        // Reads no state, so every call returns the same value.
        return 345f;
    }
}
