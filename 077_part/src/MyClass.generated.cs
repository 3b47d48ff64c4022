/*
 * Overrides Calculate to return 284 on every call, using no fields or inputs.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return 284;
    }
}
