/// <summary>
/// Overrides Calculate with a linear formula in the inherited t.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // Zero at t = 0.375; t = 0.5 gives -270.
        return 810f + t * -2160f;
    }
}
