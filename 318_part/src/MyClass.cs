/*
 * Overrides Calculate to map the inherited t through one linear formula.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, t = 1 gives 905 - 1080 = -175.
        return (float)(905f + t * -1080f);
    }

    public MyClass()
    {
    }
}
