/*
 * A single rule whose Calculate override returns a constant.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The integer result -33 converts implicitly to float.
        return 33 - 66;
    }
}
