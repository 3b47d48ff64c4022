/*
 * Computes 0.1 plus (t + 1) times x, returning a float.
 */
using global::Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // With t=1 and x=2, this gives 4.1.
        return (float) (0.1 + ((t + 1f) * x));
    }

    public MyClass()
    {
    }
}
