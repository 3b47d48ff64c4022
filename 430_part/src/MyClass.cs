/*
 * Computes one float that falls from 0.5 by 0.05 per unit of t.
 */
using Binding;
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        
            // Computed in double, then cast to float; t = 4 gives 0.3.
            return (float)( 0.5-t*0.05);
    }
}
