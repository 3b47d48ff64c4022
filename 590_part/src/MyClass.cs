/*
 * Overrides Calculate to return t scaled by negative 150.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, t = 2 gives -300.
        return (float)(-150f * t);
    }
}
