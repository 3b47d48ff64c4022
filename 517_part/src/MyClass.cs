/// <summary>
/// Overrides Calculate to scale the inherited t by one hundredth.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser {
    public override float Calculate() {
        // Computed in double, then narrowed: t of 250 gives 2.5f.
        return (float)(0.01 * t);
    }
}
