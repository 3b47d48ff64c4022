/*
 * Overrides the base parser's Calculate so that every call, with any instance state, returns the
 * same constant.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return 13.0f;
    }
}
