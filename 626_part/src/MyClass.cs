/*
 * Computes a linear value from the inherited x.
 */
using Talnetec.Core;
public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Example: x = 2 gives 200 + 100 = 300.
        return (200f + (x * 50f));
    }
}
