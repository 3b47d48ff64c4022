/*
 * Overrides the inherited calculation so every call returns one constant.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The int literal converts implicitly to float.
        return 334;
    }
}
