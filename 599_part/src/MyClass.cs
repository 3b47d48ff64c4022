/// <summary>
/// Sums x and t, each scaled by ten, then passes the sum to s.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // An s value of -1 gives 0, and 1 gives 1.
        return (float)(0.5 + base.s(((float)((float)(((float)x) * 10f) + ((float)(((float)t) * 10f))))) * 0.5);
    }
    public MyClass() : base()
    {
    }
}
