/// <summary>
/// Overrides the base parser's Calculate so every call yields one constant.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // Reads no input or state, so results never vary between calls.
        return 0.02f;
    }
}
