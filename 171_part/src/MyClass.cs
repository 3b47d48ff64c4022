/*
 * Overrides the parser's calculation with a value that falls linearly as t grows.
 */
using Talnetec.Core;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser {
    public override float Calculate() {
        // Equals 4.1 × (1 − t), computed in double, then narrowed to float: t=0 gives 4.1, t=1
        // gives 0.
        return (float)(4.1 - t * 4.1);
    }
    public MyClass() {
    }
}
