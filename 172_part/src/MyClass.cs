/*
 * Supplies a fixed result through the base parser's overridable calculation method.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Nothing is computed or read when this is called.
        return -49f;
    }
}
