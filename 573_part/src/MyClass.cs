/// <summary>
/// Computes a float by passing t, scaled by 12, to c.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // For t = 0.5, this returns c(6) times 20.
        return (float)(base.c(t * 12f) * 20f);
    }
}
