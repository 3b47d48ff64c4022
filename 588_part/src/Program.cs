/// <summary>
/// Overrides the base parser's Calculate to scale member t.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // Multiplies in double, then narrows: t=20 yields 1.
        return (float)(0.05 * t);
    }

    public MyClass()
    {
    }
}
