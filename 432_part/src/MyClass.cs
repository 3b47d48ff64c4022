/*
 * Returns a base-class value scaled by a fixed negative factor.
 */
using Talnetec.Core;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser {
    public override float Calculate() {
        // The cast narrows any wider product to float.
        return (float)(-190f * base.f(14));
    }
    public MyClass() {
    }
}
