/*
 * Overrides Calculate to return the inherited t scaled by 2040.
 */
using Talnetec.Core;
public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, t = 0.5 returns 1020.
        return (float)((2040f * t));
    }
}
