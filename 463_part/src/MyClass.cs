/*
 * Subclasses BaseGeneratedParser and overrides Calculate with a result that reads no input or
 * state.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The int literal converts implicitly to float, giving exactly 48.0f.
        return 48;
    }
}
