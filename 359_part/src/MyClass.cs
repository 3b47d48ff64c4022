/*
 * Overrides the inherited Calculate so every call returns one constant, ignoring any parsed input.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The int literal converts implicitly to float 640.0.
        return 640;
    }
}
