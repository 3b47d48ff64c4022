/*
 * Subclasses the host's generated-parser base and overrides only Calculate.
 */
using Talnetec.Core;
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // No input or state is read, so every call returns this value.
        return 1188f;
    }
}
