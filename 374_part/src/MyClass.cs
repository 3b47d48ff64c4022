/// <summary>
/// Calculate turns time t into the engine's value.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser {
    public override float Calculate() {
        // Max floors the sine at one, giving at least 0.1.
        return (float)(global::System.Math.Max(base.sin(t * 60f) * 1f, 1f) * 0.1);
    }
    public MyClass() {
    }
}
