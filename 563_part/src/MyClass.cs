/*
 * Returns a linear value from the inherited input t through Calculate.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, t = 0.5 gives 420 + 300 = 720.
        return 420.0f + t * 600.0f;
    }   
}
