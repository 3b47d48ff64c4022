/*
 * Computes 0.1 plus twice the engine's value for 14.
 */
using Talnetec.Core;
public class MyClass:BaseGeneratedParser{

    /// <summary>
    ///     $ = 0.1 + f(14) * 2
    /// </summary>
    public override float Calculate(){
        // Sum is evaluated in double, then narrowed: f(14)=3 gives 6.1.
        return (float)(0.1 + f(14) * 2f);
    }
}
