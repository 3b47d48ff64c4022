/*
 * Overrides the base parser's Calculate to return a fixed float constant.
 */
using Talnetec.Core;

/// <summary>
/// Auto-generated class for expression
/// </summary>
public class MyClass : BaseGeneratedParser
{
    /// <summary>
    /// Calculates the expression
    /// </summary>
    public override float Calculate()
    {
        // No input is read, so every call yields the same value.
        return 46f;
    }
}
