/*
 * Derives from BaseGeneratedParser and overrides only Calculate, inheriting all other members
 * unchanged.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return -1;
    }
}
