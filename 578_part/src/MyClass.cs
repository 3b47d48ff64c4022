/*
 * Returns f(1) divided by 25.5 as a float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser {

    public override float Calculate() {
        // Divides as a double, then narrows; f(1) = 51 gives 2.
        return (float) (f(1) / 25.5);
    }

}
