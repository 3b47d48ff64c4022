/// <summary>
/// Overrides Calculate to return 1920 plus one hundred times base.f(1), as a float.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
       // For example, base.f(1) of 2.5 gives 250 plus 1920, which is 2170.
       return (float)((1920f) + ((base.f(1)) * (100f)));
    }
}
