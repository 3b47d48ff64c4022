/// <summary>
/// Overrides Calculate on the base parser, returning f(1) scaled by one fourteenth.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        return (float)(f(1) / 14f);
    }
}
