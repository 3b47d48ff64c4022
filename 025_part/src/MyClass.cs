/*
 * Returns f(14) minus t, cast to float, as the calculated result.
 */
using Talnetec.Core;

public class MyClass: BaseGeneratedParser
{
    public override float Calculate()
    {
        return (float)( ( (f( 14)- t) ) );
    }
}
