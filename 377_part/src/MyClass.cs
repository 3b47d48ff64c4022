/// <summary>
///     Represents a class that can parse mathematical expressions.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    /// <summary>
    ///     Calculates the result of the formula.
    /// </summary>
    /// <returns>
    ///     The result of the formula.
    /// </returns>
    public override float Calculate()
    {
        // Multiplication runs before division, so the product of t and f(31) is quartered; a
        // product of 10 gives 2.5.
        return (float)(t * f(31) / 4f);
    }
}
