/*
 * Subclasses BaseGeneratedParser, overriding Calculate with a constant.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Constant result; reads no input or base-class state.
        return -5f;
    }

    public MyClass() : base()
    {
    }
}
