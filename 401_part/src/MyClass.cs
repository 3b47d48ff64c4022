/*
 * Overrides Calculate to return one float built from f(28) and t.
 */
using Talnetec.Core;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, f(28)=8 and t=0.5 give 8/4 + 0.5*20 = 12.
        return (float) (f(28) / 4f + t*20);
    }
}
