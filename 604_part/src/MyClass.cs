/*
 * Computes one float: s of t times 1.2, scaled by 280.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Example: s returning 0.5 yields 140.
        return (float)(this.s(this.t * 1.2) * 280f);
    }
}
