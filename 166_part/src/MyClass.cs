using System.Numerics;
using Talnetec.Core;

/// <summary>
/// Do not modifies this file as it may be overridden at any time!
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    /// <summary>
    /// Just a test
    /// </summary>
    public override float Calculate()
    { return 0.6f; }
}
