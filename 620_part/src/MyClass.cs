/*
 * Supplies one linear formula that turns the inherited t into a float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, t = 0.5 gives 70 + 0.5 * 600 = 370.
        return (float)(70f + t * 600f);
    }
}
