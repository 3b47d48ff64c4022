/*
 * Overrides the base evaluation with a linear function of t, returned as a float.
 */
using Talnetec.Core;

/// <summary>
///     Generated parser whose value grows linearly with the 't' parameter
/// </summary>
public class MyClass : BaseGeneratedParser
{
    /// <summary>
    ///     Calculates the fractal value at the point provided
    /// </summary>
    /// <returns>
    ///     The fractal value at the specified point
    /// </returns>
    public override float Calculate()
    {
        // The sum is computed in double and then narrowed to float, so t = 2 gives 0.28 + 0.2 =
        // 0.48.
        return (float)(0.28 + t * 0.1);
    }
}
