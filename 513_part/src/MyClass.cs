/*
 * Subclasses BaseGeneratedParser and overrides Calculate to yield a constant float, ignoring any
 * input.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser {
    public override float Calculate() {
        return 76f;
    }
    public MyClass() { }
}
