/*
 * Returns a float falling linearly from 0.5 as t grows.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // At t = 25 this is zero; beyond, negative.
        return (float) (0.5 - t*0.02);
    }
}
