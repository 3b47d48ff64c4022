/// <summary>
/// Overrides Calculate to return a straight-line function of t.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // The result hits zero at t = 0.72 and is negative after that.
        return (float)(2160F - t * 3000F);
    }
}
