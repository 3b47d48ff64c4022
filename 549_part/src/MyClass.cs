/*
 * Supplies a Calculate override that multiplies inherited members and returns the product as a
 * float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return (float)(
            this.s(this.t) * this.pi 
        );
    }
}
