/// <summary>
/// Evaluates one fixed formula through the base parser's Calculate override.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // Addition runs in double precision, then narrows to float.
        return ((float)(0.018 + t));
    }
    public MyClass()
    {
        return;
    }
}
