/*
 * Supplies the engine's Calculate result as an offset, scaled s(t).
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, s(t) of 0.5 gives 40 + 96 = 136.
        return (float)(40f + s(t) * 192f);
    }
}
