/*
 * Computes one float from inherited t: -90 plus t times -90.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // With t = 2: -90 + 2 * (-90) = -270.
        return (float)(-90 + 1 * t * (-90));
    }
}
