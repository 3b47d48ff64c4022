/*
 * Supplies the engine's calculation as one fixed linear expression in t.
 */
using System.Runtime.CompilerServices;

namespace MyTestStuff.Generated
{
    public class MyClass
        : global::Talnetec.Core.BaseGeneratedParser
    {
        public override float Calculate()
        {
            // Computed in double, then narrowed to float; t = 1 gives 1.1.
            return (float)(0.4 + t * 0.7);
        }
    }
}
