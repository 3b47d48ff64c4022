/// <summary>
/// Overrides Calculate to return a float computed from t.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // If s returns 5, the result is 80 - 45 = 35.
        return (float)(80f - s(t * 10f) * 9f);
    }

    public MyClass()
    {
    }
}
