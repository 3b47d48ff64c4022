/*
 * Maps a curve value linearly onto an output range.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, s(t) of 0.5 gives 1960 + 40 = 2000.
        return s(t) * 3920.0f + 40;           }
}
