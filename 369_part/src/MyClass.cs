/// <summary>
/// Overrides Calculate to return the inherited t scaled by -360, then by 3.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser {
    public override float Calculate() {
        // Example: t = 0.5 gives -180, then -540.
        return t * -360.0F * 3;
    }
}
