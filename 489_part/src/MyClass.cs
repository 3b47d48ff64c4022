/*
 * Calculate returns the inherited t plus a constant, as a float.
 */
using Talnetec.Core;


public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The sum is computed in double before narrowing to float.
        return (float)(0.166 + t);
    } 
}
