/*
 * Computes Calculate as a straight-line function of t.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{

    /// <summary>
    /// Overridden method in BaseGeneratedParser
    /// </summary>
    public override float Calculate()
    {
        // Example: t = 1 gives -280 + 290 = 10.
        return (float)(-280f+t*290f);
    }
}
