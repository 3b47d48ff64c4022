/*
 * Returns a fixed calculation result: f runs first on 1, then s, then the scaling.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The product with 1.9 is computed as double, and only the final value is narrowed to
        // float.
        return (float)(s(f(1)) * 1.9);
    }

}
