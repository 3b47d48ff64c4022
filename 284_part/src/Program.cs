/*
 * Subclasses BaseGeneratedParser so Calculate reads no state and returns a constant.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The int literal converts implicitly to the float 108.0f.
        return 108;
    }
}
