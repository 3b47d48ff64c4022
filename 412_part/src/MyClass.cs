/*
 * Derives from BaseGeneratedParser and overrides Calculate with a fixed result.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return -92f;
    }

    public MyClass()
    {
    }
}
