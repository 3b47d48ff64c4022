/*
 * Overrides Calculate to return a straight-line function of t.
 */
using Talnetec.Core;

public class MyClass: Talnetec.Core.BaseGeneratedParser
{
public override float Calculate ()
{
    // Example: t = 0.5 gives -8400 + 8500 = 100.
    return  -8400.0f + t * 17000.0f;
}
}
