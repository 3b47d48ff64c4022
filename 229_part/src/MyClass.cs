/*
 * Scales the inherited value t by one fixed negative factor.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{

    public override float Calculate()
    {
        // The product is computed in double, then narrowed: t = 2 gives -2.8f.
        return (float)(t * -1.4);
    }
}
