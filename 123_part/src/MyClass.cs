/*
 * Subclass of BaseGeneratedParser whose Calculate override returns a constant.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser {
    public override float Calculate() {
        // The int literal converts implicitly and exactly to float.
        return 3920;
    }

    public MyClass() {
        // Constructor
    }
}
