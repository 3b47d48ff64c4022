/*
 * Returns a small fixed offset plus a scaled term, as a float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Math runs in double before narrowing; f(0)=2 gives 0.0021.
        return (float)(0.0001 + 0.001 * f(0));
    }

}
