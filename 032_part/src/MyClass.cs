/*
 * Overrides Calculate with a straight line that falls as t rises.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, t = 0.5 gives 1080, and t = 1 gives 0.
        float osc = 2160f - t * 2160f;

        return osc;
    }
}
