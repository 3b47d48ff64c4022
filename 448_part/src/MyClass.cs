/*
 * Derives from the base parser and overrides its calculation with a constant, reading no input or
 * state.
 */
using Talnetec.Core;

#pragma warning disable 162
#pragma warning disable 219
#pragma warning disable 414
#pragma warning disable 649
public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The integer literal converts implicitly to float, and this value is represented exactly.
        return 4320;
    }
}
#pragma warning restore 162
#pragma warning restore 219
#pragma warning restore 414
#pragma warning restore 649
