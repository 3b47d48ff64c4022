/*
 * Overrides the inherited calculation so every call returns the constant 0.12f.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    /// <inheritdoc/>
    public override float Calculate()
    {
        return 0.12f;
    }
}
