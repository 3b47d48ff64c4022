/*
 * Returns f(2) scaled by 90 through the overridden Calculate method.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, f(2) returning 1.5 yields 135.
        return (float)(f(2) * (float)90.0);
    }
}
