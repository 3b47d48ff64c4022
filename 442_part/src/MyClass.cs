/// <summary>
/// Overrides Calculate to evaluate one fixed expression in t, returning a float.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override System.Single Calculate()
    {
        // The 1f factor leaves the value unchanged, so t = 2 gives -1800.
        return (1f * t * -900f);
    }
}
