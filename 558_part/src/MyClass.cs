/*
 * Overrides Calculate so evaluation ignores all inputs and parser state.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The integer literal converts implicitly to float, giving -19.0f.
        return -19;
    }
}
