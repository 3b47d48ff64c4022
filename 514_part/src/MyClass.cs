/// <summary>
/// Overrides Calculate to return a linear value: six plus twice t.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{

    public override float Calculate()
    {
        // Example: t = 2 gives 6 + 4 = 10.
        return (float)(6f+t*2f);
    }
}
