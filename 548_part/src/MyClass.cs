/*
 * Returns 900 times s(9t), with any positive result clamped to zero.
 */
using System;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser {
    public override float Calculate() {
        return (float)global::System.Math.Min(base.s(9f * t) * 900f, 0f);
    }
    public MyClass() :
            base() {
    }
}
