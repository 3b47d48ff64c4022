/*
 * Returns s of negated t, scaled by 0.05, as a float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate(){
        // The .05 literal is a double, so the product is computed in double before narrowing to
        // float.
        return (float)( s((-t))*(.05) );
    }
}
