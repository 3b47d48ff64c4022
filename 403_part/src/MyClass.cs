/*
 * Supplies the base parser's calculation as one fixed expression.
 */
using Talnetec.Core;

public class MyClass: BaseGeneratedParser
{
    public override float Calculate()
    {
        // Subtracts in double precision, then rounds to float.
        return (float)(0.1 - t);
    }
}
