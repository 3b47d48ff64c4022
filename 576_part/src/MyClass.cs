/*
 * Overrides the base parser's Calculate hook with a single scaled product.
 */
using Talnetec.Core;

public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate() {
        // Arithmetic runs in double, then narrows to float; e.g. t=50, x=4 yields 2.
        return (float)(this.t * 0.01 * this.x);
    }
}
