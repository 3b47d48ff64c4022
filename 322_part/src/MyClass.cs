/*
 * Computes 0.3 minus t over pi as one float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Evaluated in double precision, then narrowed to float.
        return (float)(0.3 - t / pi);
    }
}
