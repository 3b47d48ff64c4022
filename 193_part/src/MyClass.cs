/*
 * Overrides Calculate to always return the fixed value 2048 as a float.
 */
using Talnetec.Core;
using static Talnetec.Core.BaseGeneratedParser.FunctionLibrary;

// @SOURCE: 2048
public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return 2048f;
    }
}
