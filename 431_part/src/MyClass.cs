/*
 * Specializes BaseGeneratedParser so Calculate returns a constant without reading any state.
 */
using Talnetec.Core;
public class MyClass : BaseGeneratedParser {
    public override float Calculate() {
        // The f suffix makes the literal a float, matching the return type.
        return -83f;
    }
}
