/*
 * Overrides the base parser's Calculate so it always returns -17.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return -17f;
    }
}
