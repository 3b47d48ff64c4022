/*
 * Supplies the engine one formula, evaluated whenever Calculate is called.
 */
using global::Talnetec.Core;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // The sum is computed in double, then narrowed to float.
        return (float)(768d + 600f * base.f(12));
    }

    public MyClass()
    {
    }
}
