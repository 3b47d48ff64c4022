/*
 * Overrides Calculate to return the inherited t scaled by 0.3.
 */
#pragma warning disable 219

public class MyClass : global::Talnetec.Core.BaseGeneratedParser {
    public override float Calculate() {
        // Multiplies in double, then narrows to float; t = 10 gives about 3.
        return (float)(0.3 * t);
    }
    public MyClass() {
    }
}
