/*
 * Overrides Calculate with a linear formula of the inherited t.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    /// <summary>
    /// Public method that calculates the requested value
    /// </summary>
    public override float Calculate()
    {
        // With t = 0.5: 1500 - 1600 = -100.
        return 1500f + 3200f * -t;
    }
}
