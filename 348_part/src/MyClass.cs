/// <summary>
/// Subclasses the base parser and supplies a single float formula through Calculate.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser {
    public override float Calculate() {
        // Multiplying by 1.0f leaves the product unchanged.
        return (float)(this.f(14) * 2.0f * 1.0f - this.t);
    }
}
