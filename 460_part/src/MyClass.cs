/*
 * Overrides Calculate to evaluate one fixed expression in x and t.
 */
using Talnetec.Core;

public class MyClass
    : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The argument is x minus ten times t; the sum is computed in double, then narrowed to
        // float.
        return (float)(0.04 * this.s(-this.t * 10f + this.x * 1f) + 0.1);
    }
}
