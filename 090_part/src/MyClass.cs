/*
 * Overrides BaseGeneratedParser.Calculate with one expression narrowed to float.
 */
using Talnetec.Core;
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // The 0.1 literal is a double, so the sum is computed in double before the float cast.
        var result = (float)(0.1 + s(t * pi * 10));
        return result;
    }
}
