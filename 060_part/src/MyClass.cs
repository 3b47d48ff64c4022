/// <summary>
/// Subclasses the parser base, overriding Calculate to read no state and vary nothing between
/// calls.
/// </summary>
public class MyClass: Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // The f suffix types the literal as float, matching Calculate's return type.
        return 31f;
    }
}
