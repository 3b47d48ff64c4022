/// <summary>
/// Overrides Calculate so every call returns the same constant without reading any state.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        return -0.83f;
    }
}
