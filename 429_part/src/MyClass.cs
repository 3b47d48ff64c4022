/*
 * Overrides the base evaluator's Calculate to return one formula's result as a float.
 */
using Talnetec.Core;

#pragma warning disable CS8981
using t = Talnetec.Core.TalnetecTime;
using b = Talnetec.Core.TalnetecBeat;
using s = Talnetec.Core.TalnetecSecond;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // With t at 0 the divisor is 1.2; at 1 it is 9.2.
        return (float)(f(1) / (1.2 + (t * 8f)));
    }
}
