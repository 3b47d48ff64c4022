/*
 * Returns a linear value from the inherited t: 1900 minus 2900 times t.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser {
    public override float Calculate() {
        // Example: t = 0.5 gives 1900 - 1450 = 450.
        return (float)(1900f + 2900f * -t);
    }
}
