/*
 * Subclasses the base parser; Calculate ignores all state and returns a constant.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser {
    public override float Calculate() {
        return 1300f;
    }
    public MyClass() {}
}
