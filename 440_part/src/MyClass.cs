/// <summary>
/// Subclasses the shared base parser and replaces Calculate with a constant result that reads no
/// input or instance state.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        return -39;
    }
}
