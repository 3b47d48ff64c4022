/*
 * Subclass overriding Calculate, reading t, which this class does not declare.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The product is computed in double, then narrowed; t=2 gives -0.1f.
        return (float)(-t * 0.05);
    }
}
