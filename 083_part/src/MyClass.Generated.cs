/*
 * Overrides Calculate to return ten times the result of base.f(1), converted to float.
 */
using Talnetec.Core;

public class MyClass : Talnetec.Core.BaseGeneratedParser {
    public override float Calculate() {
        return (float)(base.f(1) * 10f);
    }

    public MyClass() {
    }
}
