/*
 * Overrides the inherited Calculate to return half of t as a float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The double literal 0.5 makes the product double, so it needs the float cast.
        return (float)(0.5 * t);
    }
}
