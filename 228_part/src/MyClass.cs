/*
 * Overrides the engine's calculation hook with a single linear formula.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The arithmetic runs in double before narrowing to float, so t = 2 gives -2.
        return (float)(1 - t * 1.5);
    }
}
