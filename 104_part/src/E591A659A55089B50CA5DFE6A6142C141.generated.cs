/*
 * Overrides the base parser's Calculate with a linear formula in t.
 */
using Talnetec.Core;
public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, t = 2 gives 1080 + 200 = 1280.
        return (float)(1080f + t * 100f);
    }

    public MyClass()
    {
    }
}
