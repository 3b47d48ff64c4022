/*
 * Overrides Calculate to return the base class's t scaled by nine.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // With t equal to 2, this returns 18.
        return (float)(t * 9f);
    }

    public MyClass() : base()
    {
    }
}
