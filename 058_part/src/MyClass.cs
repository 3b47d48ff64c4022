/// <summary>
/// Derives from the generated-parser base and overrides only Calculate.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // No inherited state is read, so every call returns this value.
        return 0.08f;
    }
}
