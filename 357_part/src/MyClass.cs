/*
 * Supplies the base parser's overridden calculation, which reads no state and takes no arguments.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return 5760f;
    }
}
