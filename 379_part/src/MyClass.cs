/// <summary>
/// Overrides Calculate so that every call yields the same constant.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    /// <summary>
    /// Calculates provided equation
    /// </summary>
    public override float Calculate()
    {
        // No state or inputs are read.
        return 0.042f;
    }
}
