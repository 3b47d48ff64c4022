/*
 * Overrides Calculate to scale an inherited base-class result down twentyfold.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Float division, so a base result of 50 yields 2.5.
        return base.f(2) / 20f;
    }
}
