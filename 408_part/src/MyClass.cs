/*
 * Overrides Calculate to return base.f(1) divided by 18, as a float.
 */
using Talnetec.Core;
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // Example: if f(1) returns 36, the result is 2.
        return (float)(base.f(1) / 18f);
    }
}
