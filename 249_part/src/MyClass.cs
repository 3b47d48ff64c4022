/// <summary>
/// Overrides Calculate with a fixed linear formula in the inherited t.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
                            // Example: t = 2 gives 500 - 120 = 380; beyond t ≈ 8.33 it turns
                            // negative.
                            return (float)(500f - t * 60f);
                    }
    public MyClass()
    {
    }
}
