/// <summary>
/// Overrides Calculate to return f(14) scaled by nine, as a float.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    #region Methods
    public override float Calculate()
    {
        return ((float) (this.f(14) * 9f));
    }
    #endregion
}

#pragma warning restore 1591
