/*
 * Overrides the base parser's Calculate to return 0.7 minus the inherited t.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Casts to float to match the override's return type.
        return (float)(0.7 - t);
    }
}
