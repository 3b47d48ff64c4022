/*
 * Returns -80 plus forty times s(t * 40), converted to float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return (float)(-80 + s(t * 40) * 40);
    }
}
