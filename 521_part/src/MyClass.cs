/*
 * Returns one hundredth of y multiplied by t, as a float.
 */
using Talnetec.Core;
public class MyClass : BaseGeneratedParser {
    public override float Calculate() {
        // Example: y 15 and t 40 give 6; the arithmetic runs in double before narrowing.
        return (float)((y * 0.01) * t);
    }
}
