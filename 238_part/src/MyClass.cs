/*
 * Overrides Calculate to return the constant 1920 multiplied by t, as a float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return (float)(1920.0f * t);
    }
}
