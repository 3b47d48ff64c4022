/*
 * Overrides Calculate with a linear formula in the inherited t.
 */
using Talnetec.Core;

#pragma warning disable 1591

public class MyClass : BaseGeneratedParser {
    public override float Calculate() {
        // For example, t = 1 gives 900 - 1900 = -1000.
        return (float)(900f + 1900f * -t);
    }
    public MyClass() {
    }
}
