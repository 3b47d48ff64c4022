/// <summary>
/// Overrides Calculate to evaluate one fixed formula of x and t.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser {
    public override float Calculate() {
        // The double literals make this double math, narrowed to float only at the end.
        return (float)(base.s(x - t * 0.5 + 0.2 * base.c(x * 1f + t * 10f)) * x - 0.36);
    }
    public MyClass() {
    }
}
