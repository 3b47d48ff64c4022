/*
 * Scales one minus base.f(1) by 500, returned as a float.
 */
using Talnetec.Core.uPipeService;
using Talnetec.Core.Graphics;
using Talnetec.Core.uPipeService.Math;
public class MyClass : global::Talnetec.Core.BaseGeneratedParser { 
    public override float Calculate () {
        // For example, 0.25 gives (1 - 0.25) * 500 = 375.
        return (float)((1f - base.f(1)) * 500);
    }
}
