/// <summary>
/// Overrides Calculate to return t times base f(31), narrowed to float.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        return (float)(t * base.f(31));
    }
}
