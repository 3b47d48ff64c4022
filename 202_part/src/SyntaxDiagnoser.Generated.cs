/*
 * Overrides the base parser's calculation with a fixed float formula over inherited members,
 * returning one value.
 */
#pragma warning disable CS0675, CS1591, SA1137, SA1507, SA1601, SA1629, SY1011, IDE0051, IDE0060, IDE0062, RS1035
#nullable disable
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Talnetec.Core;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
#pragma warning disable 1570, 1591
        // Example: if c returns 0.5, the result is 0.5 × 90 + 100 = 145.
        return (float)((c((t * 12f)) * 90f) + 100f);
#pragma warning restore 1570, 1591
    }
}
