/*
 * Scales t by fifty through s, then applies a fixed linear mapping.
 */
using global::Talnetec.Core;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
        {
            // Computed in double, then narrowed; s returning 1 yields 0.66.
            return (float)((base.s((this.t * 50f)) * 0.19D) + 0.47D);
        }
}
