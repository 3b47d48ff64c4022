/*
 * Overrides BaseGeneratedParser.Calculate to return a constant, ignoring all parser state.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser {
    public override float Calculate ()
    {
        return 27f;
    }
}
