/// <summary>
/// Overrides Calculate to return f(1) divided by 20, converted to float.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        return (float)(this.f(1) / 20.0f);
    }

    public MyClass()
    {
    }
}
