/*
 * Returns the inherited value t negated and divided by ten.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser {
    public override float Calculate() {
        // Example: t = 25 gives -2.5.
        return (float)(-t / 10f);
    }

    public MyClass() {
    }
}
