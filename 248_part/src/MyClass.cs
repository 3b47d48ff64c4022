/*
 * Overrides Calculate to scale the inherited t linearly.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Example: t = 0.5 gives 0.15 + 0.35 = 0.5.
        return (float)(0.15 + t * 0.7);
    }
}
