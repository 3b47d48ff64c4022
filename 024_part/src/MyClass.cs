/*
 * Returns f(14, 1) divided by fifteen as a float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return (float)(f(14, 1) / 15f);
    }
}
