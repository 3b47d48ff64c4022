/*
 * Squares the inherited x and scales it, computing in double before narrowing to float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The double literal 0.3 makes the product double; for example, x = 2 gives 4 * 0.3 = 1.2.
        return (float)(x * x * 0.3);
    }

    public MyClass()
    {
    }
}
