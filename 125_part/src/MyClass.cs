/*
 * Returns 0.3 plus f(12) as a float from the parser's Calculate override.
 */
using System.Dynamic;
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The sum is computed in double, then narrowed to float.
        return (float)((0.3 + (f(12))));
    }
}
