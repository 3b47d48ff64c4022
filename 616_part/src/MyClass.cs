/*
 * Overrides the base parser's calculation with one fixed linear formula.
 */
using Talnetec.Core;
public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
       // For example, f(1) = 2 yields 1920 + 60 = 1980.
       return (float)((1920+30*f(1)));
    }
}
