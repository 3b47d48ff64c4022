/*
 * Computes 0.0001 plus a tenth of t as a float.
 */
using Talnetec.Core;

public class MyClass: global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // Double arithmetic, then narrowed: t = 5 gives 0.5001.
        return ((float)((0.0001 + (0.1 * t))));
    }
    
    public MyClass()
    {
    }
}
