/// <summary>
/// Supplies Calculate as one scaled and shifted expression, returned as a float.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // Example: c returning 1 gives 1*40+160 = 200; returning -1 gives 120.
        return (float)(c(t * 12f) * 40f + 160f);
    }
}
