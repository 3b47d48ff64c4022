/// <summary>
/// Overrides Calculate to return inherited t scaled by 1.4.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // The product is computed in double, then narrowed to float.
        return (float)(this.t * 1.4);
    }
}
