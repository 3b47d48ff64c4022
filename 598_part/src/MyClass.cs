/*
 * Overrides the base parser's calculation with one fixed scaled formula.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Example: if the helper returns 0.5, the result is 4.5.
        return (float)(c(t * 90f) * 9f);
    }
}
