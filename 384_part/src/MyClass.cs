/*
 * Overrides the base calculation to return t plus x as a float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return (float)((t + x));
    }
}
