/*
 * Scales the inherited t by -300 and returns it as float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, t = 2 gives -600.
        return (float)(-t * 300);
    }
}
