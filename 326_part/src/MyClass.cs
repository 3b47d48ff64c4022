/*
 * Overrides the base parser's Calculate so that each call only returns a float literal.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser {
    public override float Calculate() {
        return -13.0F;
    }
}
