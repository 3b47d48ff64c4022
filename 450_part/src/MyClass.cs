/*
 * Overrides the base parser's Calculate with a fixed linear formula.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // With t = 1, this yields 1900 - 2996 = -1096.
        return (float)(1900f + 2996f * -(t));
    }

    public MyClass()
    {
    }
}
