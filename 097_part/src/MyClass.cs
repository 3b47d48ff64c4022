/*
 * Satisfies the base parser's Calculate contract with a fixed float, ignoring any input or state.
 */
using Talnetec.AST;
using Talnetec.StackMachine;
using Talnetec.Core;

public class MyClass : Talnetec.Core.BaseGeneratedParser {
    public override float Calculate() {
        return 40f;
    }
    public MyClass() {
    }
}
