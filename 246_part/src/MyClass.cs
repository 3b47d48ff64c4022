/*
 * Subclasses the generated-parser base so Calculate yields a constant.
 */
using Talnetec.Core;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // No input or parser state affects this result.
        return 70f;
    }
    
    public MyClass()
    {
    }
}
