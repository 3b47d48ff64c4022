/*
 * Supplies the parser's calculation: f(2) divided by six, as float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Example: an f(2) of 12 yields 2.
        return (float)(f(2) / 6f);
    }
}
