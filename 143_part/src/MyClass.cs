/*
 * Computes a value that falls linearly from 1080 as the inherited t grows.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser {
    public override float Calculate() {
        // Drops 3000 per unit of t; for example, t = 0.36 gives 0.
        return (float)(1080f - t * 3000f);
    }
}
