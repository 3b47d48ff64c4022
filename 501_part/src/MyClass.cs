/*
 * Overrides Calculate to return 0.01 plus s of t scaled by 0.008.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Sums in double, narrowing to float only on return.
        return (float)(0.01 + s(t * 0.008));
    }

    public MyClass()
    {
    }
}
