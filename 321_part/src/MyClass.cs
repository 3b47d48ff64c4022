/// <summary>
/// Overrides Calculate to return base.f(14) divided by three, cast to float.
/// </summary>
public class MyClass: Talnetec.Core.BaseGeneratedParser {
    public override float Calculate() {
        // Calculate the value using the member method directly
        return (float)(base.f(14) / 3f);
    }
}
