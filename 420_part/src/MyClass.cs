/*
 * Supplies the base parser's calculation as one linear function of t.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // t = 1 yields -1420.
        return (float)(490f + t * -1910f);
    }
}
