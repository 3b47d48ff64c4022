/*
 * Overrides the base class's Calculate so every call returns one constant float, reading no state.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return 58f;
    }
}
