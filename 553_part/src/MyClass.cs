/*
 * Overrides the base parser's Calculate, using the inherited t.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    
    public override float Calculate()
    {
        // % keeps the dividend's sign, so t=1 gives -0.343, not 0.657.
        return (float)(-t * 10.343 % 1d);
    }    

}
