/*
 * Returns one quarter of the inherited value t as a float.
 */
using global::Talnetec.Core;

public class MyClass : BaseGeneratedParser {
    public override float Calculate() {
        // The product is a double and is then narrowed to float, so a t of 8 gives 2.
        return (float)((0.25 * t));
    }
}
