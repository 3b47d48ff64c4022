/// <summary>
/// Overrides the base parser's calculation to always return one fixed constant.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate ()
    {
        return 0.0011F;
    }
    public MyClass ()
    {
    }
}
