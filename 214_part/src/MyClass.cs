/// <summary>
/// Returns f(1) times 0.23, raised to the 200th power, as a float.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser {
    public override float Calculate() {
        // If f(1) is 10, 2.3^200 is about 10^72, so the float cast gives infinity.
        return (float)global::System.Math.Pow(f(1) * 0.23, 200d);
    }
    public MyClass() {
    }
}
