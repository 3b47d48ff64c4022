/*
 * Overrides Calculate to return twice the inherited t plus f(10, 26).
 */
using Talnetec.Core;
    
public class MyClass : Talnetec.Core.BaseGeneratedParser {
    public override float Calculate() {
        return (float)(t * 2f + this.f(10, 26));
    }
    public MyClass() {
    }
}
