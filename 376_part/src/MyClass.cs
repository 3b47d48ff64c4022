/*
 * Subclasses BaseGeneratedParser, overriding Calculate to return a constant regardless of any
 * state.
 */
using Talnetec.Core;
public class MyClass : BaseGeneratedParser {
    public override float Calculate() {
        // Integer -25 converts exactly to float -25f.
        return (float)-25;
    }
    public MyClass () : base() {}
}
