/*
 * Scales and offsets the inherited f(14, 20) into one float result.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Double literals make this double arithmetic, narrowed to float once.
        return (float)(0.1 + 0.3 * this.f(14, 20));
    }

    public MyClass()
    {
    }
}
