/*
 * Overrides the base parser's calculation hook with a single fixed-factor product.
 */
using Talnetec.Core;
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
#pragma warning disable CS0169, CS0414, CS0219, CS8019

    public override float Calculate()
    {
        // The 450f literal keeps the multiply single-precision, unless f returns double; then the
        // cast narrows the result.
        return (float)(450f * base.f(1));
    }

    public MyClass() { }

}
