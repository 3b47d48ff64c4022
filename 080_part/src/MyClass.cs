/// <summary>
/// Supplies the base parser a constant result, reading no input or state.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        return -40.0f;
    }
}
