/*
 * Overrides the base parser's calculation so every call yields one unchanging score.
 */
using Talnetec.Core;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // No input, field or state affects this value.
        return -0.6f;
    }
}
