/*
 * Overrides Calculate to return the base class's f(1) minus seven.
 */
using Talnetec.Core;
public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return ((float)(base.f(1) - 7f));
    }
    public MyClass()
    {
        return;
    }
}
