/*
 * Defines a parser subclass whose Calculate override returns a fixed -400, reading no state.
 */
#line hidden
using Talnetec.Core;

public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        return -400F;
    }
}
