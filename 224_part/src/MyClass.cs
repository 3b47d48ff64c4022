/*
 * Overrides the base parser's Calculate with a constant that reads no input or inherited state.
 */
using Talnetec.Core;

    public class MyClass : Talnetec.Core.BaseGeneratedParser
    {
    public override float Calculate()
    {
        return 93.0f;
    }
    }
