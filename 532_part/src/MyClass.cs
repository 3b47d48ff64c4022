/*
 * Overrides the base parser's Calculate hook with a constant result.
 */
using Talnetec.Core;

/// <summary>
///     A generated parser that always yields the same score
/// </summary>
public class MyClass : BaseGeneratedParser
{
    /// <summary>
    ///  Returns a fixed score.
    /// </summary>
    /// <returns>a score of 47</returns>
    public override float Calculate()
    {
        // Reads no fields or input, so repeated calls always agree.
        return 47f;
    }
}
