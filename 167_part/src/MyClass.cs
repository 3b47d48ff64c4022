/*
 * Subclasses BaseGeneratedParser so that Calculate always returns the fixed value 94.0f.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return 94.0f;
    }
}
