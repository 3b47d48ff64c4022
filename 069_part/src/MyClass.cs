/*
 * Overrides Calculate to return base.s of t times 40, cast to float.
 */
using Talnetec;

public class MyClass : Talnetec.Core.BaseGeneratedParser {
    public override float Calculate() {
        return (float)base.s(t * 40f);
    }
    public MyClass() {
    }
}
