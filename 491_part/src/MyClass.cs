/*
 * Overrides the base parser's Calculate with a body that reads no input, fields or state.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return 1600f;
    }
}
