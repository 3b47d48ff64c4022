/*
 * Subclasses the engine's generated-parser base and overrides Calculate with a constant, so
 * neither state nor input changes its result.
 */
using Talnetec.Core;
using System.Runtime.CompilerServices;
using static Talnetec.Core.CsScriptsHelpers;
using static Talnetec.Core.ScriptHelpers;
using static Seterlund.CodeGuard.Guard;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate() => -45;
}
