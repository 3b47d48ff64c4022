/*
 * Overrides Calculate to return the inherited f at 25, times 20.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Float multiplication, so an f result beyond float range becomes infinity.
        return (float)(((base.f(((float)(25)))) * ((float) 20)));
    }
}
