/*
 * Combines inherited t and f in double arithmetic, narrowing the sum to float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return (float)(t * 1.5 + f(14) / 10f);
    }
}
