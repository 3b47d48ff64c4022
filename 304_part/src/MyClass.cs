/*
 * Supplies a Calculate override returning s of t times pi, scaled by 0.05.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The double literal makes the product double, so the cast narrows it to float.
        return (float)(s(t * pi) * 0.05);
    }
}
