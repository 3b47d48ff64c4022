/// <summary>
/// Returns 7.5 minus weighted values of f at indices 17 to 19.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // Computed in double, then narrowed to float.
        return (float)(7.5 - 8f * f(19) - 18f * f(18) - 5f * f(17));
    }
}
