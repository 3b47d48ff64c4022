/*
 * Supplies a constant result by overriding the base parser's Calculate method.
 */
using Talnetec.Core;
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate ()
    {
        return -6f;
    }

    public MyClass ()
    {
    }
}
