/*
 * Subclasses BaseGeneratedParser so that Calculate always returns the constant 2304.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return 2304;
    }
}
