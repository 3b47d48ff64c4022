/*
 * Overrides the parser's Calculate to return the inherited member t times 600.
 */
using Talnetec.Core;

public class MyClass :  global::Talnetec.Core.BaseGeneratedParser
{

    public override float Calculate()
    {
        // For example, t = 0.5 yields 300.
        return (float) ((t*600));
    }

    // default constructor
    public MyClass()
    {
    }
}
