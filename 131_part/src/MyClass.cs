/*
 * Returns one figure, the value of base.f(1) divided by eighty.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return (float)(base.f(1)/80f);
    }
}
