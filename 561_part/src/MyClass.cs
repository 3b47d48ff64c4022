/*
 * Computes 1080 minus 2160 times t, never below -231.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // At t = 1 this gives -1080, so -231 is returned.
        return (float) System.Math.Max(1080f + this.t * -2160f, -231f);
    }
}
