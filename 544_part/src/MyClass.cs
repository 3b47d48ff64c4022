/*
 * Overrides Calculate to return a straight-line value in t.
 */
using Talnetec.Core;
using Talnetec.Parser;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser {
    public override float Calculate() {
        // For example, t = 1 gives 4620 + 1400 = 6020.
        return (float)(4620f + t * 1400f);
    }
    public MyClass() {
    }
}
