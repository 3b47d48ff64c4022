/*
 * Derives from the host parser base and overrides Calculate with a constant.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The integer literal converts implicitly and exactly to float.
        return -227;
    }
}
