/*
 * Overrides the base parser's Calculate hook with a constant result that reads no state.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate() {
        return 35f;
    }
}
