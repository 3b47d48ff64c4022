/*
 * Overrides Calculate with a fixed formula: 16 plus fifteen times s applied to eight times t.
 */
using System.Runtime.CompilerServices;
using Talnetec.Core;

/// <summary>
/// Natively compiled class that bypasses the need for a parser :>
/// </summary>
public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return 16f + s(t * 8) * 15f;
    }
}
