/// <summary>
/// Returns base.f(14) scaled by 300, plus 110, as a float.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, f(14) of 2 gives 710.
        return (float)(base.f(14) * (float)300 + (float)110);
    }

    public MyClass()
    {
    }
}
