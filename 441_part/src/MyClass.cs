/*
 * Overrides the base parser's Calculate so it returns a constant and reads no parser state.
 */
using Talnetec.Core;
#pragma warning disable CS0628
public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The int literal converts implicitly to float.
        return -54;
    }
}
#pragma warning restore CS0628
