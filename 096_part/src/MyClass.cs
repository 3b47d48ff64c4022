/*
 * Overrides Calculate with one fixed formula, evaluated in double and returned as float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // With t = 0.5, this gives 1920 * (1 - 0.4) = 1152.
        return (float)(1920d * (1d - t * 0.8));
    }
}
