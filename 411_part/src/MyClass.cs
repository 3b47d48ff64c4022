/*
 * Returns a fixed linear function of the inherited input t.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Example: t = 2 gives 460 + 1940 = 2400.
        return (float)(460f + t * 970f);
    }
}
