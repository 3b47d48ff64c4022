/// <summary>
/// Overrides Calculate to return the inherited t with its sign flipped.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        return -t;
    }
}
