/*
 * Subclasses BaseGeneratedParser so Calculate always returns a fixed 450.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Integer literal widens implicitly to 450f.
        return 450;
    }
}
