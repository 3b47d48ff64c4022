/*
 * Subclasses BaseGeneratedParser; Calculate ignores all state and always returns 0.5f.
 */
using Talnetec.Core;
public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return 0.5f;
    }
    public MyClass()
    {
    }
}
