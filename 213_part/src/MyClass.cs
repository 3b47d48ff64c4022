/*
 * Overrides the engine's base parser so that Calculate always returns a constant.
 */
using Talnetec.Core;

/// <summary>
/// Generated parser class that evaluates the expression
/// </summary>
public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The integer literal converts implicitly to float.
        return 2688;
    }
}
