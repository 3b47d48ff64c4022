/*
 * Overrides the inherited calculation hook so every evaluation yields -320.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // No inputs or state are read.
        return -320;
    }
}
