/*
 * Scales the inherited t by 200 as the parser's calculated result.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, t of 1.5 returns 300.
        return (float)(t * 200f);
    }
}
