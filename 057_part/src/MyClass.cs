/*
 * Scales the inherited f(1) result by four, returned as float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, f(1) of 2.5 returns 10.
        return (float)(f(1) * 4f);
    }
}
