/*
 * Linearly maps the base parser's input, returning one minus 0.6 times it.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Math runs in double before narrowing; e.g. 0.5 gives 0.7.
        return (float)(1 - t * 0.6);
    }
}
