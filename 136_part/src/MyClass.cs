/*
 * Returns s(t + 0.3) times 80 times f(14) squared, narrowed to float.
 */
using System;
using Talnetec.Core;
public class MyClass : BaseGeneratedParser {
    public override float Calculate() {
        return (float)(s(t + 0.3) * 80.0f * Math.Pow(f(14), 2));
    }
    public MyClass() {
    }
}
