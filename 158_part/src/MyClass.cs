/*
 * Supplies a parser subclass whose Calculate override ignores inherited state and returns a
 * constant.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return -24f;
    }
}
