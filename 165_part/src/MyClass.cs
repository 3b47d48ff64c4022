/// <summary>
/// Overrides Calculate to derive one float from t, x and s.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // Math runs in double before the cast; when t is 0, the result is exactly 0.5.
        return (float)(0.5d - (t * 0.1 * s((x * 6)) * 9.0d));
    }
}
