/*
 * Subclasses BaseGeneratedParser and overrides Calculate to return 130 without reading any parser
 * state.
 */
using Talnetec.Structures.Basic;
using Talnetec.Core;

public class MyClass: BaseGeneratedParser
{
    public override float Calculate()
    {
        return 130f;
    }
    
    public MyClass(){}
}
