/*
 * Computes t times pi plus f(14) times pi times 8 in double precision, then narrows the result to
 * float.
 */
using global::Talnetec.Core;
public class MyClass : global::Talnetec.Core.BaseGeneratedParser {
    public override float Calculate() {
        return (float)(t * pi + base.f(14) * pi * 8d);
    }
    public MyClass() {
    }
}
