/*
 * Subclasses the parser base, replacing its calculation with a constant.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The int literal converts implicitly to float.
        return 120;
    }
}
