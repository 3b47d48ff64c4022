/*
 * Subclasses the shared parser base and overrides Calculate with a constant that reads no state.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return -10f;
    }
}
