/*
 * Overrides the inherited Calculate so it returns the fixed value 190.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        float result;

        result = 190f;

        return result;
    }
}
