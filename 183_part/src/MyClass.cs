/*
 * Subclasses the core parser base with a constant result and an empty constructor.
 */
using Talnetec.Core;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // No input or state affects this value.
        return 2.5f;
    }
    public MyClass()
    {
    }
}
