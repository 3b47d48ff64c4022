/*
 * Overrides Calculate with a fixed linear expression in t.
 */
using Talnetec.Core;

public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // Example: t = 1 gives 901 - 1080 = -179.
        return (float)(901f + t * -1080f);
    }
}
