/*
 * Returns t times x, scaled by 0.1, as a float.
 */
using Talnetec.Core;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // The 0.1 literal makes the last multiply double, so the result is cast back to float.
        return (float)(t * x * 0.1);
    }

    public MyClass()
    {
    }
}
