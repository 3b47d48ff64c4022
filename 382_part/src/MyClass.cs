/*
 * Returns t multiplied by 1080 and 4, as a float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Example: t = 0.5 gives 2160.
        return (float)(1080f * t * 4f);
    }



    public MyClass()
    {
    }
}
