/*
 * Overrides the base parser's calculation to yield one constant factor.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    /// <summary>
    /// Same value every call; no inputs or state are read.
    /// </summary>
    public override float Calculate() => 0.0004f;
}
