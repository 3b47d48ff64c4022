/*
 * A BaseGeneratedParser subclass whose Calculate override returns a constant ten.
 */
using Talnetec.Core;

public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        return 10f;
    }

    public MyClass()
    {
    }
}
