/*
 * Overrides the base parser's Calculate with a constant and does no parsing.
 */
using Talnetec;
using Talnetec.Core;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser {
    public override float Calculate() {
        // A float literal, so the stored value only approximates 2.6.
        return 2.6f;
    }
    public MyClass() {
    }
}
