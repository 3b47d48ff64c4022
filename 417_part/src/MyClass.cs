/*
 * Returns the product of x and t scaled by 0.04.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The 0.04 literal makes the last multiply double, narrowed to float.
        return (float)(x * t * 0.04);
    }
}
