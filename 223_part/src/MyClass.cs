/*
 * Subclasses the host parser base so that Calculate returns a scaled input value.
 */
#pragma warning disable 1591
#pragma warning disable 1573
#pragma warning disable 0168
#pragma warning disable 0219

public class MyClass : global::Talnetec.Core.BaseGeneratedParser {
    public override float Calculate() {
        // A day has 86400 seconds, and the product is cast back to float.
        return (float)(86400f * base.f(12));
    }
    public MyClass() {
    }
}
