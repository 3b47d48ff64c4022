/*
 * Supplies a parser subclass whose Calculate override always returns the constant -9.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return -9f;
    }
}
