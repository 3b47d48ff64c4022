/*
 * Supplies a parser whose Calculate override always returns negative 180, taking no input.
 */
using Talnetec.Core;

#nullable disable

public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    /// <inheritdoc />
    public override float Calculate()
    {
        return -180f;
    }
}
