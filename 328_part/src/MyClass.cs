/// <summary>
/// Returns a straight line in t: 810 minus 1900 per unit.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser {
    public override float Calculate() {
        // Example: t = 1 gives 810 - 1900 = -1090.
        return 810f + 1900f * -t;
    }

    public MyClass() {
    }
}
