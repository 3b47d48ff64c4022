/*
 * Overrides Calculate to return a fixed formula as a float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, t=5 and x=4 give 5*4/10+100 = 102.
        return (float)(t * x / 10f+ 100f);
    }
}
