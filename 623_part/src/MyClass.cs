/*
 * Returns -450 plus t times 2000 as a float.
 */
using Talnetec.Core;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // Example: t = 0.5 gives -450 + 1000 = 550.
        return (float) (-450f + t * 2000f);
    }

    public MyClass()
    {
    }
}
