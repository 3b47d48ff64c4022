/*
 * Returns the inherited value t, negated and multiplied by ninety.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, t = 0.5 gives -45.
        return (float)(-t * 90f);
    }
}
