/*
 * Overrides the base class's Calculate hook with a fixed product formula.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser {
    public MyClass() {
    }

    public override float Calculate() {
        // For example, x=2 and t=3 give 2*3*10 = 60.
        return (float)(x * t * 10f);
    }
}
