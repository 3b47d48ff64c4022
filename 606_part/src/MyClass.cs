/// <summary>
/// Overrides Calculate to turn t into a float along a straight line.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // Computed in double and then narrowed to float, so t = 20 gives 0.7.
        return (float)(0.5 + t * 0.01);
    }
    public MyClass()
    {
    }
}
