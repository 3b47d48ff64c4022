/*
 * Overrides Calculate with one fixed formula built on inherited members.
 */
using Talnetec.Core;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // Example: t = 0.5 gives 4 * s(-4).
        return (float)(((float)(((float)(s(((float)(-t))*8f))))*4f));
    }
}
