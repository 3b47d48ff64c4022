/*
 * Overrides the base parser's calculation with one that reads no state.
 */
using Talnetec.Core;
using Talnetec.ControlSystems.Elements;
using Talnetec.ControlSystems.Systems;
using Talnetec.Math;
using Talnetec.Core.Emulator;
using System.Runtime;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate ()
    {
        // Float literal, so the result is the nearest single-precision value.
        return 0.0015f;
    }
}
