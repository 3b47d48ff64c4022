/*
 * Overrides Calculate so the engine gets this formula's value.
 */
using Talnetec.Core;

    public class MyClass : BaseGeneratedParser {
        public override float Calculate() {
            // The sum is computed in double, then the cast narrows it to float.
            return (float)(t - 0.07 * base.f(1));
        }
    }
