/*
 * Overrides BaseGeneratedParser.Calculate with a constant, reading no parser state.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser {
    public override float Calculate() {
        return -420f;
    }
}
