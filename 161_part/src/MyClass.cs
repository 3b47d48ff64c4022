/// <summary>
/// Supplies one fixed formula to the base parser by overriding Calculate.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // The arithmetic runs in double and is then narrowed to float.
        return (float)(0.8 - base.s(t * 0.55));
    }
}
