/// <summary>
/// Overrides Calculate to return a linear function of f(17).
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // If f(17) is 2, the result is 1920 + 2000 = 3920.
        return (float)(1920F + 1000F * f(17));
    }
}
