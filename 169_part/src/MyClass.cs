/*
 * Evaluates base member s at t times pi, multiplies by pi, and returns the product cast to float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser {
    public override float Calculate() {
        return (float)(
            (
                base.s
                (
                    ( base.t * base.pi )
                )
                * base.pi
            )
        );
    }
}
