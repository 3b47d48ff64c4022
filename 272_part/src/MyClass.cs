/// <summary>
/// Overrides Calculate to return one tenth of the inherited t.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // Multiplies in double, then narrows to float.
        return (float)(0.1 * t);
    }

    public MyClass()
    {
    }
}
