/*
 * Supplies the base class's calculation with one fixed scaled term.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Multiplies in double, then narrows to float.
        return (float)(0.003 * f(1));
    }
}
