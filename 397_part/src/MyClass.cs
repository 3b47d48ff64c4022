/*
 * Returns a value that falls linearly as t grows.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Example: t = 1 gives 600 - 3200 = -2600.
        return (float)(600f + 3200f * -t);
    }
}
