/// <summary>
/// Overrides the base parser's Calculate so every call returns the constant 99.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser {
    public override float Calculate() {
        return 99f;
    }
}
