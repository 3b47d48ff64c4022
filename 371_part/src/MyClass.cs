/// <summary>
/// Returns f(1) divided by eight as a float.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // The 8f literal keeps the division fractional.
        return (float)(f(1) / 8f);
    }

    public MyClass()
    {
    }
}
