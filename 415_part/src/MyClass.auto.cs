/*
 * Overrides the inherited Calculate hook to return a constant without reading any state.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The integer literal converts implicitly to the float return type.
        return -55;
    }
}
