/*
 * Subclasses BaseGeneratedParser so that Calculate always returns the constant 200.
 */
using Talnetec.Core;

public class MyClass: BaseGeneratedParser
{
    public override float Calculate()
    {
        // Reads no inputs or inherited state, so every call gives the same result.
        return 200.0f;
    }
}
