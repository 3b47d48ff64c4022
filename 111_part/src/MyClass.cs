/*
 * Overrides Calculate to scale t by negative two thousand.
 */
using Talnetec.Core;

public class MyClass : Talnetec.Core.BaseGeneratedParser {
    public override float Calculate() {
        // Example: t = 0.5 gives -1000.
        return (float)(-t * 2000f);
    }
    public MyClass() {
    }
}
