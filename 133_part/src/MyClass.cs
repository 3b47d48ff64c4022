/*
 * Calculate combines t, pi and two base-class helper calls into one float.
 */
using Talnetec.Core;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser {
    public override float Calculate() {
        // The cast turns the base.s result into Calculate's float return type.
        return (float)base.s(t * (0.1 + base.f(20, 26) * 10f) * pi);
    }
    public MyClass() {
    }
}
