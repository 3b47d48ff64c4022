/*
 * Supplies one fixed formula as the base class's calculation override.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser {
    
    public override float Calculate(){
        // The sum is formed first, then cast to float.
        return (float)(1 + f(0));
    }
}
