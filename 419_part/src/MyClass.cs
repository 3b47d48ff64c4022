/// <summary>
/// Overrides Calculate to pass the constants 1 and 25 to inherited f.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // The cast narrows f's result to float.
        return (float)f(1, 25);
    }
    public MyClass()
    {
    }
}
