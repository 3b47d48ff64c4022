/*
 * Overrides Calculate to return a weighted sum of t and f(21).
 */
using Talnetec.Core;
#pragma warning disable CS0168
public class MyClass: BaseGeneratedParser
{
    public override float Calculate ()
    {
        // For example, t=4 and f(21)=100 give 2+1=3.
        return (float)(t * 0.5 + base.f (21) * 0.01);
    }
    public MyClass ()
    {
    }
}
