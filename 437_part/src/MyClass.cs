/*
 * Overrides Calculate to return one fixed expression, cast to float.
 */
using Talnetec.Core;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        return (float)(base.s(t * pi) * x * t);
    }

    public MyClass()
    {
    }
}
