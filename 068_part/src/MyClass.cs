/*
 * Calculate returns base.s of t times pi, multiplied by sixteen, as a float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser {
    public override float Calculate() {
        return (float)(base.s(base.t * base.pi) * 16f);
    }

    public MyClass() {
    }
}
