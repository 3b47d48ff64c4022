/*
 * Overrides the base parser's Calculate so the framework receives the inherited t scaled down and
 * narrowed to single precision.
 */
using System;
#pragma warning disable CS8618 // Non-nullable field must contain a non-null value when exiting constructor. Consider declaring as nullable.
#pragma warning disable CS0693 // Type parameter shadows outer type parameter.
#pragma warning disable CS0168 // Variable is declared but never used.
#pragma warning disable CS8625 // Cannot convert null literal to non-nullable reference type. Must be declared safe to suppress if unintentional.
#pragma warning disable CS8500 // May not be passed by reference.
#pragma warning disable CS8509 // switch expression doesn't handle all enum values.

#nullable enable
using System.Runtime.CompilerServices;
using System;
using Talnetec.Core;

public class MyClass : BaseGeneratedParser{
    public override System.Single Calculate()
    {
        // Because 0.8 is a double literal, the product is computed in double and only then cast to
        // float; for example, t of 10 yields 8.0, returned as 8f.
        return (float)(0.8 * t);
    }
}
