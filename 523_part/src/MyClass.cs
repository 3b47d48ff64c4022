/// <summary>
/// Returns 150 minus twenty times s applied to eighteen times t.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        return (float)(150f - base.s(t * 18f) * 20f);
    }
}
