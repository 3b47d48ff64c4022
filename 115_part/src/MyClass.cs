/*
 * Overrides the base parser's Calculate with a fixed weighted sum.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;


public class MyClass : global::Talnetec.Core.BaseGeneratedParser {
    public override float Calculate() {
        // Example: t of 2 and f(14) of 5 give 16.
        return (float)(t * 3f + base.f(14) * 2f);
    }
    public MyClass() {
    }
}
