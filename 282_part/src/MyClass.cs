/*
 * Overrides the inherited Calculate with one fixed float expression.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Example: f(14) giving 3 returns 24.0f.
        return (f(14) * 8.0f);
    }
}
