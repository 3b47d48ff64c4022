/*
 * Overrides Calculate to return s(t * pi) scaled by 0.3, as float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Scaling happens in double; the cast narrows only the product.
        return (float) (s(t * pi) * 0.3);
    }
}
