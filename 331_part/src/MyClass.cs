/*
 * Overrides Calculate to evaluate one fixed expression over f(2).
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Computed in double, then narrowed to float; f(2)=6 gives 0.0011.
        return (float)( (0.0001 + (0.001 * ( f ( 2) / 6f ) ) ) );
    }
}
