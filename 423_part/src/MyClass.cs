/*
 * Supplies one fixed formula by overriding BaseGeneratedParser's Calculate.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Subtracts ten times s(t * 18) from 150, then adds 170 per unit of t.
        return (float)(150f - s(t * 18f) * 10f + t * 170f);
    }
}
