/*
 * Overrides the base Calculate to return s applied to t, cast to float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return (float)s(t);
    }
}
