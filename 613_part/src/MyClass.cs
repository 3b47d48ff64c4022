/*
 * Overrides BaseGeneratedParser's Calculate with a constant, reading no instance state.
 */
using Talnetec.Core;
 
public class MyClass : BaseGeneratedParser {
    public override float Calculate(){
        // The cast turns the integer into exactly -41.0f.
        return (float)-41;
    }
    public MyClass() {
 
    }
}
