/*
 * Computes a forty-capped linear ramp minus a scaled product term.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser {
    public override float Calculate() {
        // At t = 1, the ramp gives 95, clamped to 40.
        return (float)(global::System.Math.Min(40f, -515f + t * 610f) - base.c(this.t * this.pi) / 4f * (base.s(t * pi) * -50f));
    }
    public MyClass() {
    }
}
