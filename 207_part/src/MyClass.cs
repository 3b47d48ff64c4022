/*
 * Overrides Calculate to return a float derived from t.
 */
using Talnetec.Core;

public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // The 0.1 literal makes the product double before narrowing to float.
        return (float)(this.c((this.t * 80.0f)) * (-this.t) * 0.1);
    }
}
