/// <summary>
/// Overrides the base parser's Calculate to return one minus t as a float.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, t of 0.25 gives 0.75, and t above one goes negative.
        return (float)(1f - t * 1f);
    }
}
