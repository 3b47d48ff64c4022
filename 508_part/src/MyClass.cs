/*
 * Subclasses the base parser so Calculate returns t times four.
 */
using global::Talnetec.Core;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, a t of 2.5 returns 10.
        return (float)(t * 4f);
    }

    public MyClass() : base()
    {
    }
}
