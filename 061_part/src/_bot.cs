/*
 * Calculate reads no fields or parser state, so every call returns the same number.
 */
using Talnetec.Core;
public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return 160;
    }
}
