/*
 * Overrides the inherited calculation so each call returns the same constant, reading no state.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return 490f;
    }
}
