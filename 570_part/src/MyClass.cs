/// <summary>
/// Calculate returns 900 minus 3000 times t, so t = 0.1 gives about 600.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        return 900.0f + -3000.0f * t;
    }
}
