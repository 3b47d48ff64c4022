/*
 * Overrides the base class's Calculate to return t multiplied by five, as a float.
 */
using Talnetec.Core;

public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        return (float)(t * 5.0f);
    }
}
