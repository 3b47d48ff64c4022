/*
 * Overrides the base parser's Calculate with a constant, keeping no state.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser {
    public override float Calculate() {
        return 0.3f;
    }

    /// <summary>
    /// Implicitly chains to BaseGeneratedParser's parameterless constructor.
    /// </summary>
    public MyClass() {
    }
}
