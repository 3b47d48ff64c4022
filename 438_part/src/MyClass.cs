/// <summary>
/// Parser whose Calculate returns one constant, reading no state.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser {
    public override float Calculate() {
        return 560f;
    }

    /// <summary>
    /// Empty; only the implicit base constructor runs.
    /// </summary>
    public MyClass() {
    }
}
