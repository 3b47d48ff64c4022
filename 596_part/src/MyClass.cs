/*
 * Overrides Calculate to return f evaluated at 1, tripled.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate() {
        // Multiplies before the float cast, e.g. f(1) = 2 yields 6.
        return (float)(f(1) * 3);
    }
}
