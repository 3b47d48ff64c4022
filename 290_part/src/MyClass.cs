/*
 * Calculate reads no base-parser state and always returns 512 as a float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate() {
        return 512f;
    }
}
