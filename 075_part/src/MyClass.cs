/*
 * Overrides Calculate so every call returns the same value, with no input or state used.
 */
using Talnetec.Core;

public class MyClass: BaseGeneratedParser
{
    public override float Calculate ()
    {
        // The integer literal converts implicitly to float, giving -38.0f.
        return -38;
    }
}
