/*
 * Computes a value that starts at 0.6 and falls 0.9 per unit of t.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Computed in double, then narrowed; for example, t=1 gives -0.3.
        return (float)(0.6-t*0.9);
    }
}
