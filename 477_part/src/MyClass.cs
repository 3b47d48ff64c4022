/*
 * Supplies the base parser's result as a linear function of t.
 */
using System.Runtime.CompilerServices;
using Talnetec.Core;

public class MyClass:BaseGeneratedParser
{
    public override float Calculate()
    {
        // For t = 2, this gives -20 - 40 = -60.
        return (float)(-20f - t * 20f);
    }
}
