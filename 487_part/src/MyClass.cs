/*
 * Overrides the base calculation with a linear formula returning a float.
 */
using Talnetec.Core;


public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, t=0 gives -4200 and t=1 gives 4600.
        return (float)(-4200.0000000000000000000F + this.t*8800.0000000000000000000F);
    }
}
