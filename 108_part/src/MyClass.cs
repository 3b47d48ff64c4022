/*
 * Overrides Calculate to map t linearly onto a float result.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, t of 0 gives -1000 and t of 1 gives 20.
        return -1000 + t*1020;
    }
}
