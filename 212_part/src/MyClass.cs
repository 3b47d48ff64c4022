/*
 * Overrides the inherited Calculate to return t tripled as a float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The cast narrows the product to float if t is double.
        return (float)(t * 3f);
    }
}
