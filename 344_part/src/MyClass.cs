/*
 * Returns negated t plus f(14) over pi as a float.
 */
using Talnetec.Core;
public class MyClass : global::Talnetec.Core.BaseGeneratedParser {
    public override float Calculate() {
        // Division binds first, so this is -t + (f(14) / pi).
        return (float)(-t + base.f(14) / pi);
    }
    public MyClass() {
    }
}
