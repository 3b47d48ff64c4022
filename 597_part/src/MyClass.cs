/// <summary>
/// Overrides the base calculation to return a linear function of t.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // Example: t = 0.5 gives 1150 - 1080 = 70.
        return (float)(1150f + t * -2160f);
    }
}
