/*
 * Maps t linearly onto the range minus one thousand to one thousand.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Example: t of 0.5 gives -1000 + 1000 = 0.
        return (float)(-1000f + t * 2000f);
    }
}
