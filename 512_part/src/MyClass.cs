/// <summary>
/// Calculate returns -500 + 630 × t from the inherited t, capped at 40; t = 1 gives 130, so it
/// returns 40.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser {
    public override float Calculate() {
        return global::System.Math.Min(40f, -500f + t * 630f);
    }
    public MyClass() {
    }
}
