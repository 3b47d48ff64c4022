/*
 * Overrides Calculate to return 1920 plus 90 times f(1).
 */
using Talnetec.Core;
using static Talnetec.Core.BaseGeneratedParser;

public class MyClass : BaseGeneratedParser {
    public override float Calculate()
    {
        // For example, f(1) of 2 gives 2100.
        return (float)(1920f + f(1) * 90f);
    }
}
