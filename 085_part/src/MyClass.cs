/*
 * Overrides the calculation to return f(1) multiplied by 500.
 */
using Talnetec.Core;
public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, f(1) of 2 gives 1000.
        return (float)(f(1) * 500f);
    }
}
