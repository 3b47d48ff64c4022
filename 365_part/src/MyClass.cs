/*
 * Evaluates one linear expression in t as a float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        #line 1 "<expression>"
// Arithmetic runs in double before the cast; t = 4 gives 1.0.
return (float)(0.6 + 0.1 * t);

        #line default
        #line hidden
    }
}
