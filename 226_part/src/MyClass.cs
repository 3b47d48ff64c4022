/*
 * Overrides Calculate to return the inherited value t scaled by one thousand.
 */
using Talnetec.Core;
#pragma warning disable 414, 3021

public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        return (float) (t * 1000.0F);
    }
}
