/// <summary>
/// Overrides Calculate to return a linear function of this.f(1) as float.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // If f(1) returns 2, the result is 1920 + 100 = 2020.
        return (float)(1920f + 50f * this.f(1));
    }

    public MyClass()
    {
    }
}
