/// <summary>
/// Calculate returns 1 minus t times s of a t-scaled argument, as float.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser {
    public override float Calculate() {
        // The 0.1 literal makes the argument passed to s a double.
        return (float)(1f - t * base.s(t * (0.1 + base.f(20, 26) * 10f) * pi));
    }
    public MyClass() {
    }
}
