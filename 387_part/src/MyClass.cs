/*
 * Overrides Calculate to return eight times the value of f(1).
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, f(1) of 2.5 gives 20.
        return (float)(f(1) * 8.0f);
    }
}
