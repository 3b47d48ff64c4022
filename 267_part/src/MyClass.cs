/*
 * Divides 0.0001 by f(0) and returns the result as a float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The division runs in double precision, and only the result is narrowed to float.
        return (float)(0.0001 / f(0));
    }
}
