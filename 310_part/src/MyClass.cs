/*
 * Overrides the inherited Calculate so it returns -14 without reading any state or input.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return -14f;
    }
}
