/*
 * Overrides the base parser's calculation hook with a constant, reading no state.
 */
using Talnetec.Core; 

public class MyClass : Talnetec.Core.BaseGeneratedParser {
    
    public override float Calculate() {
        // The F suffix makes the literal a float, not a double.
        return -80.0F;
    }
}
