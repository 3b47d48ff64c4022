/*
 * Overrides the inherited parser calculation with a constant, reading no state.
 */
using Talnetec.Core;

public class MyClass: BaseGeneratedParser
{
    public override float Calculate()
    {
        // The int literal converts implicitly to float, so this yields 80.0f.
        return 80;
    }
}
