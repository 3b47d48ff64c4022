/*
 * Calculate returns the inherited t multiplied by 6880, cast to float.
 */
using Talnetec.Core;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        return (float)(t * 6880f);
    }
}
