/*
 * Parser subclass whose Calculate override ignores all input and instance state.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser {
    public override float Calculate() {
        return 1024f;
    }

    public MyClass() {
    }

}
