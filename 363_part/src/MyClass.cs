/*
 * Returns 200 minus 20 times t, as a float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, t = 2.5 gives 150, and t above 10 gives negative values.
        return (float)(200f - t * 20f);
    }
}
