/*
 * Subclasses the base parser so Calculate returns a constant, using no state.
 */
using Talnetec.Core;
using System.Numerics;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser { 
    public override float Calculate() {
        // The int literal converts implicitly to 340.0f.
        return 340;
    }
}
