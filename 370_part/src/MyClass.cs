/*
 * Overrides the base calculation to always return one fixed constant.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Stored as a float, so 210.8 is only approximated.
        return 210.8f;
    }
}
