/// <summary>
/// Overrides Calculate to return t scaled by 120 and 10.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, t of 0.5 gives 600.
        return (float)(120f * t * 10f);
    }
}
