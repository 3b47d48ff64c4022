/*
 * Supplies one fixed linear formula through the base Calculate override.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate ()
    {
        // Example: t = 1 gives -800 + 900 = 100.
        return ((-800.00f) + (t * 900.00f));
    }
}
