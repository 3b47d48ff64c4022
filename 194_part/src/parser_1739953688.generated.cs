/*
 * Overrides the base calculation to return t divided by 1.2.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Divides in double precision, then narrows the result to float.
        return (float)(t / 1.2);
    }

    public MyClass() : base()
    {
    }
}
