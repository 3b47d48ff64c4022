/// <summary>
/// Supplies the parser's Calculate result by delegating to the inherited f with a constant
/// argument, cast to float.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        return (float)base.f(12);
    }

}
