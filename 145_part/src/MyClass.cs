/*
 * Overrides the base parser's calculation so every call returns one fixed float without reading
 * any state.
 */
using Talnetec.Core;

/// <summary>
/// Generated parser for a constant expression.
/// </summary>
public class MyClass : BaseGeneratedParser
{
    /// <summary>
    /// Calculates the expression.
    /// </summary>
    /// <returns>The result.</returns>
    public override float Calculate()
    {
        // 0.015 has no exact binary float form, so callers receive its nearest float
        // approximation.
        return 0.015f;
    }
}
