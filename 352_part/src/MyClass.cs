/*
 * Overrides the inherited calculation to return one float value.
 */
using Talnetec.Core;


public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // Example: s(t) of 2 gives 2 * -100 + 550 = 350.
        return (float)((this.s(t) * -100 + 550));
    }

}
