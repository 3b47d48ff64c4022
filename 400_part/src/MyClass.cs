/*
 * Subclasses the base parser and overrides its calculation to return a fixed value.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return -32;
    }
}
