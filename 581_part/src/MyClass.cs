/*
 * Returns f(1) divided by 900, scaled by t, as a float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser {
    public override float Calculate() {
        // The 900f literal keeps the division in floating point, so f(1)=450 gives 0.5 before
        // multiplying by t.
        return (f(1) / 900f * t);
    }
}
