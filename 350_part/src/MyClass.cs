/*
 * Overrides the base parser's Calculate to return f(1, 20) divided by six.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return f(1, 20) / 6;
    }
}
