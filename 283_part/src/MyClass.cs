/*
 * Computes a value that falls linearly from 1080 as inherited t grows.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, t = 0.5 gives 1080 - 1620 = -540.
        return (float)( 1080 + t * -3240 );
    }
}
