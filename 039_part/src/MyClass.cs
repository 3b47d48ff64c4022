/*
 * Overrides the base parser's calculation to return thirty percent of t as a float.
 */
using Talnetec.Core;

public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // The product is computed as a double and then narrowed, so t = 10 gives 3.
        return (float)(t * 0.3);    
    }

    public MyClass()
    {
    }
    
}
