/*
 * Returns 5 plus four times s(t * 0.8), with that term floored at 1.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The result is at least 6: for example, s = 0.5 gives Max(1, 2) = 2, so 7.
        return (float)(5.0f + System.Math.Max(1.0f, s(t * 0.8) * 4.0f));
    }
}
