/*
 * Scales t linearly into a single-precision result.
 */
using Talnetec.Core;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser {
    public override float Calculate() {
        // Computed in double, then narrowed; t = 1 yields 480.
        return (float)(960d * (1d - t * 0.5));
    }
}
